/// <summary>
/// Lists the actions a description button can show, starting with None.
/// </summary>
public enum DescriptionButtonType
{
    None,
    Buy,
    Sell,
    Hire,
    Dismiss,
    Research,
	Load
}
