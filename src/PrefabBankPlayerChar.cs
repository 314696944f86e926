/*
 * Builds player character visuals for one character type, after registering with
 * PrefabBankChar.Instance and persisting across scene loads. The parameterless CreateCharModel
 * creates a root named after charType and instantiates the model under it. It then adjusts the
 * model's projetil child for cannoneers and archers. Finally it adds ModelAttachPoints and a
 * PlayerCharacterVisual to the root, and the visual receives those attach points. Every other
 * overload calls it first, then sets up the visual from tiers, a tier with enable flags, or an
 * inventory.
 */
using UnityEngine;

public class PrefabBankPlayerChar : MonoBehaviour
{
	public CharType charType;

	public GameObject prefab;
	public GameObject modelPrefab;

	public CharacterTextureBank textureBank;

	private void Awake()
	{
		PrefabBankChar.Instance.SetPrefabBankPlayerChar(this);
		DontDestroyOnLoad(gameObject);
	}

	public PlayerCharacterVisual CreateCharModel()
	{
		// The added components go on this root, not on the model, so the returned visual's
		// gameObject is the new root.
		GameObject rootGo = new GameObject(charType.ToString());

		GameObject modelGo = Object.Instantiate(modelPrefab) as GameObject;
		modelGo.transform.ParentToAndResetLocals(rootGo.transform);

		// Both tweaks check charType themselves, and each does nothing when the model has no
		// projetil child.
		HideCannoneerAmmo(modelGo);
		SendArcherArrowToBack(modelGo);

		ModelAttachPoints attachPoints = AddModelAttachPoints(rootGo, modelGo);
		PlayerCharacterVisual visual = AddCharacterVisual(rootGo, modelGo, attachPoints);

		return visual;
	}

	/// <summary>
	/// Uses one tier for all slots: tier 3 gives weapon, armor and helm tier 3.
	/// </summary>
	public PlayerCharacterVisual CreateCharModel(int tier, int textureReductionLevel = 0)
	{
		return CreateCharModel(tier, tier, tier, textureReductionLevel);
	}

	public PlayerCharacterVisual CreateCharModel(int weaponTier, int armorTier, int helmTier, int textureReductionLevel = 0)
	{
		PlayerCharacterVisual visual = CreateCharModel();
		visual.SetupFromTiers(weaponTier, armorTier, helmTier, textureReductionLevel);
		return visual;
	}

	public PlayerCharacterVisual CreateCharModel(int tier, bool weaponEnabled, bool armorEnabled, bool helmEnabled, int textureReductionLevel = 0)
	{
		PlayerCharacterVisual visual = CreateCharModel();
		visual.SetupFromTierAndDesaturation(tier, weaponEnabled, armorEnabled, helmEnabled, textureReductionLevel);
		return visual;
	}

	public PlayerCharacterVisual CreateCharModel(Inventory inventory, int textureReductionLevel = 0)
	{
		PlayerCharacterVisual visual = CreateCharModel();
		visual.SetupFromInventory(inventory, textureReductionLevel);
		return visual;
	}

	private void HideCannoneerAmmo(GameObject model)
	{
		if (charType != CharType.Cannoneer)
			return;

		// hide ammo
		Transform projetilTransform = Hierarchy.FindChildTransformByName(model.transform, "projetil");
		if (projetilTransform != null)
		{
			projetilTransform.gameObject.AddComponent<ForceDisabled>();
		}
	}

	private void SendArcherArrowToBack(GameObject model)
	{
		if (charType != CharType.Archer)
			return;

		// put arrow on back of quiver
		Transform projetilTransform = Hierarchy.FindChildTransformByName(model.transform, "projetil");
		if (projetilTransform != null)
		{
			ForceRelativeZ forceRelativeZ = projetilTransform.gameObject.AddComponent<ForceRelativeZ>();
			forceRelativeZ.relativeTo = model.transform;
			// The 0.15 Z offset is set against the model's root transform, not against the arrow's
			// parent.
			forceRelativeZ.relativeOffsetZ = 0.15f;
		}
	}

	private ModelAttachPoints AddModelAttachPoints(GameObject root, GameObject model)
	{
		ModelAttachPoints cma = root.AddComponent<ModelAttachPoints>();
		cma.SetupFromCharType(charType);
		return cma;
	}

	private PlayerCharacterVisual AddCharacterVisual(GameObject root, GameObject model, ModelAttachPoints characterModelAttachments)
	{
		PlayerCharacterVisual cmv = root.AddComponent<PlayerCharacterVisual>();
		// Init is given the attach points made just before it, so AddModelAttachPoints must run
		// first.
		cmv.Init(charType, model, characterModelAttachments);
		return cmv;
	}
}
