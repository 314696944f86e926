/// <summary>
/// Stored as a byte; Number counts the real regions (5) and must stay after them, with Invalid
/// after Number.
/// </summary>
public enum MapRegion : byte
{
    Grass,
    Forest,
    Mountain,
    Ice,
    Darkness,

    Number, // number of elements
    Invalid, // special invalid element
}
