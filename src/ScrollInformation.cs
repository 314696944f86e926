/// <summary>
/// Maps each listed scroll asset to a fixed English display title through a static switch.
/// </summary>
public class ScrollInformation
{
	public static string GetTitle(ScrollAsset scrollAsset)
	{
		switch (scrollAsset)
		{
			case ScrollAsset.scrollHeroXp:
				return "Hero XP";
			case ScrollAsset.scrollHeroHp:
				return "Hero HP";
			case ScrollAsset.scrollHeroDmg:
				return "Hero Damage";
			case ScrollAsset.scrollHeroRecovery:
				return "Hero Recovery";
			case ScrollAsset.scrollRevealSurroundingArmies:
				return "Reveal Surrounding Armies";
			case ScrollAsset.scrollResourceOutput:
				return "Production Boost";
			case ScrollAsset.scrollPetXp:
				return "Pet XP";
			case ScrollAsset.scrollRelocate:
				return "Relocate Base";
			case ScrollAsset.scrollChangeName:
				return "Change Name";
		}

		// Any scroll asset without a case here returns null, so callers get no title for it.
		return null;
	}
}
