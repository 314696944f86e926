/// <summary>
/// Generic source that returns one random value of type T per call.
/// </summary>
public interface IRandom<T> {
    T GetRandom();
}
