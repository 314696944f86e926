/// <summary>
/// Team display listener that also receives an X button press with an index.
/// </summary>
public interface ArmoryTeamDisplayListener : TeamDisplayListener {
    void XButtonPressed(int index);
}
