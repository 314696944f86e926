/// <summary>
/// How a stat compares with an item tried on; also the index into the stat colours. Lower, Equal
/// and Higher minus one give the matching StatFeedback.
/// </summary>
public enum StatEnhanceFeedback
{
	Lower,
	Equal,
	Higher,
	Base
}
