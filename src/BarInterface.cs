/// <summary>
/// Bar display contract: set a target value, set the current value with a level, signal a level up.
/// </summary>
public interface BarInterface
{
    void UpdateTargetBar(float newValue);
    void UpdateCurrentBar(float newValue, int level);
    void LevelUp();
}
