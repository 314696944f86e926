/// <summary>
/// Scroll grades: Inferior is 0, Superior is 1, and None is 2.
/// </summary>
public enum ScrollType
{
    Inferior = 0,
    Superior,
    None
}
