/*
 * Spawns a hero model for a battle-log entry, parents it under _modelAnchor with its local
 * transform reset, and loops an animation on it; the single-tier Init uses one tier for weapon,
 * armor and helm.
 */
using UnityEngine;

public class BattleLogAnimatedChar : MonoBehaviour 
{
	public Transform			_modelAnchor;


	public void Init(CharType charType, int weaponTier, int armorTier, int helmTier)
	{
		CreateAndSetupModel(charType, weaponTier, armorTier, helmTier);
	}

	public void Init(CharType charType, int tier)
	{
		CreateAndSetupModel(charType, tier, tier, tier);
	}

	/// <summary>
	/// Both Init overloads leave animationName at its default, so every model shown here loops
	/// "idle".
	/// </summary>
	private void CreateAndSetupModel(CharType charType, int weaponTier, int armorTier, int helmTier, string animationName = "idle")
	{
		GameObject model = PrefabBankChar.Instance.CreateHeroModel(charType, weaponTier, armorTier, helmTier);
		Hierarchy.ParentToAndResetLocals(model.transform, _modelAnchor);
		
		PlayerCharacterVisual visual = model.GetComponent<PlayerCharacterVisual>();
		visual.PlayAnimationLooping(animationName);
	}
}
