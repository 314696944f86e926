/// <summary>
/// Steps are spaced by 10 so they order by value; None is 0.
/// </summary>
public enum TavernTutorialType
{
	/// <summary>
	/// The build tavern tutorial.
	/// </summary>
	Build = 10,
	/// <summary>
	/// The enter tavern tutorial.
	/// </summary>
	Enter = 20,
	/// <summary>
	/// The use tavern tutorial.
	/// </summary>
	Use = 30,
	/// <summary>
	/// The end tavern tutorial.
	/// </summary>
	End = 40,
	/// <summary>
	/// The none tavern tutorial.
	/// </summary>
	None = 0,
}
