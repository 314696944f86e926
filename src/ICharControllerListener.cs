/// <summary>
/// Told when a character dies and when a character is killed.
/// </summary>
public interface ICharControllerListener {
    void NotifyDeath(CharController charDead);
    void NotifyKill(CharController charKilled);
}
