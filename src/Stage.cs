/// <summary>
/// Stages numbered 0 to 9; each region after Castle is followed by its Sub stage, and Invalid is 9.
/// </summary>
public enum Stage
{
	Castle,
	Forest,
	ForestSub,
	Mountain, //level 5-10
	MountainSub,
	IceLand, // Level 10-15
	IceLandSub,
	Darkness,
	DarknessSub,
	Invalid
}
