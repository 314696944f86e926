/// <summary>
/// Wraps a single public value of type T in a reference type.
/// </summary>
public class Container<T>
{
	public T value;
}
