/// <summary>
/// Step values are spaced by 5 or 10 so steps can be ordered and new ones slotted between; None is
/// 0, below every real step.
/// </summary>
public enum MainTutorialType
{
	/// <summary>
	/// The battle tutorial.
	/// </summary>
	Battle = 10,
	/// <summary>
	/// The peace treaty tutorial.
	/// </summary>
	PeaceTreaty = 15,
	/// <summary>
	/// The home castle1 tutorial.
	/// </summary>
	HomeCastle1 = 20,
	/// <summary>
	/// The armory tutorial.
	/// </summary>
	Armory = 30,
	/// <summary>
	/// The herald B start tutorial.
	/// </summary>
	HeraldBStart = 35,
	/// <summary>
	/// The homecastle2 tutorial.
	/// </summary>
	HomeCastle2 = 40,
	/// <summary>
	/// The map1 tutorial.
	/// </summary>
	Map1 = 50,
	/// <summary>
	/// The map2 tutorial.
	/// </summary>
	Map2 = 60,
	/// <summary>
	/// The first quest done tutorial.
	/// </summary>
	FirstQuestDone = 65,
	/// <summary>
	/// The blacksmith tutorial.
	/// </summary>
	Blacksmith = 70,
	/// <summary>
	/// The herald B complete tutorial.
	/// </summary>
	HeraldBComplete = 75,
	/// <summary>
	/// The herald tutorial.
	/// </summary>
	Herald = 80,
	/// <summary>
	/// The end tutorial.
	/// </summary>
	End = 90,
	/// <summary>
	/// The none tutorial
	/// </summary>
	None = 0,
}
