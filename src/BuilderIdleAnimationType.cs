/// <summary>
/// Four idle animation kinds for a builder, with Idle first at 0.
/// </summary>
public enum BuilderIdleAnimationType
{
	Idle,
	Sleeping,
	Fishing,
	Drinking
}
