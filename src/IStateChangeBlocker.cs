/// <summary>
/// Reports whether the object is ready for a state change.
/// </summary>
public interface IStateChangeBlocker {
    bool IsReadyToChangeState();
}
