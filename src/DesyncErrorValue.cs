/// <summary>
/// Error codes passed to DesyncError; None (0) lets DesyncError read the code from the details text.
/// </summary>
public static class DesyncErrorValue
{
	public const int None = 0;
}
