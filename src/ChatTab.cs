/// <summary>
/// Chat tabs; Count is 2 for General and Guild, so Other and Invalid come after it.
/// </summary>
public enum ChatTab {
    General,
    Guild,
    Count,
    Other,
    Invalid
}
