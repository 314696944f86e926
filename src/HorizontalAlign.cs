/// <summary>
/// Horizontal alignments with explicit int values: Left 0, Center 1, Right 2, None 3.
/// </summary>
public enum HorizontalAlign : int {
	Left = 0,
	Center = 1,
	Right = 2,
	None = 3
}
