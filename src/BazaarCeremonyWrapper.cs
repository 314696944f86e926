/*
 * Base for the chest-opening ceremonies. A subclass's Play spawns the chest model, sets the
 * white-flash handler and starts its sequence coroutine on the BazaarCeremony component, which
 * sets IsFinished when the sequence ends. Shared helpers spawn the chest by asset type, create the
 * end message under the ceremony and wait for a tap.
 */
using System.Collections;
using UnityEngine;

public abstract class BazaarCeremonyWrapper
{
	protected BazaarCeremony _bazaarCeremony;

	protected Animation _rootAnimation;

	protected LootContainerModel _modelContainerInstance;

	public bool IsFinished { get; protected set; }

	public BazaarCeremonyWrapper(BazaarCeremony bazaarCeremony)
	{
		_bazaarCeremony = bazaarCeremony;
		_rootAnimation = _bazaarCeremony.gameObject.animation;
	}

	public abstract void Play();

	/// <summary>
	/// Takes the first entry whose Type matches. If none matches, _modelContainerInstance keeps its
	/// earlier value.
	/// </summary>
	protected virtual void CreateContent(BazaarAsset type)
	{
		BazaarCeremony.CerimonyContainers[] cerimonyContainers = _bazaarCeremony._cerimonyContainers;
		foreach (BazaarCeremony.CerimonyContainers cerimonyContainers2 in cerimonyContainers)
		{
			if (cerimonyContainers2.Type == type)
			{
				_modelContainerInstance = cerimonyContainers2.CreateContent(_bazaarCeremony._containerModelAnchor, _bazaarCeremony._containerBackgroundAnchor);
				break;
			}
		}
	}

	protected abstract IEnumerator PlayCerimonyAnimationSequence();

	protected BazaarCerimonyEndMessage InstantiateEndMessage()
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(_bazaarCeremony._endMessagePrefab);
		Hierarchy.ParentToAndResetLocals(gameObject.transform, _bazaarCeremony.transform);
		return gameObject.GetComponent<BazaarCerimonyEndMessage>();
	}

	protected void PlayRevealedItemSFX(LootBag loot)
	{
		PrefabBank.Instance.PlayRevealedItemSFX(loot);
	}

	/// <summary>
	/// The input is checked before each yield, so the wait lasts at least one frame even if input
	/// is already present.
	/// </summary>
	public static IEnumerator WaitForTap()
	{
		bool tapToContinue = false;
		while (!tapToContinue)
		{
			tapToContinue = Input.touchCount > 0 || Input.anyKey || Input.GetButton("Fire1");
			yield return null;
		}
	}
}
