/// All possible target finding rules.
public enum SelectionCriteria
{
	/// Highest HP current is used.
	HighestHP,
	/// Lowest HP is used.
	LowestHP,
	/// Closest target in terms of distance is used.
	Closest,
	/// Farthest distance and getting closer is used.
	Farthest,
	/// Targets with highest armor is used.
	HighestArmor,
	/// Targets with lowest armor is used.
	LowestArmor
};
