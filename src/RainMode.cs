/// <summary>
/// Four rain direction modes, numbered 0 to 3 in declaration order.
/// </summary>
public enum RainMode
{
	rainModeLeft, rainModeRight, rainModeLeftRight, rainModeRightLeft
}
