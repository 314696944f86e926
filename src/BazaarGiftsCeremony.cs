/*
 * Plays the guild vault gift ceremony for one loot bag. The chest setup is picked by the gift
 * reason, then the chest opens and flashes, and the gift message and a tap follow. No end clip is
 * played; instead the background fader and the ceremony's collider are switched off before
 * IsFinished is set.
 */
using System.Collections;
using UnityEngine;

public class BazaarGiftsCeremony : BazaarCeremonyWrapper
{
	private LootBag _lootBag;

	private GuildVaultGiftReason _inAppType;

	public BazaarGiftsCeremony(BazaarCeremony bazaarCeremony, LootBag lootBag, GuildVaultGiftReason inAppType)
		: base(bazaarCeremony)
	{
		_lootBag = lootBag;
		_inAppType = inAppType;
	}

	public override void Play()
	{
		base.IsFinished = false;
		SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.chestOpenSFX);
		CreateContent(BazaarAsset.GuildVaultGiftChest);
		AnimationEventListener flashListener = _bazaarCeremony._whiteFlash.GetComponent<AnimationEventListener>();
		// The handler is assigned, not added, so it replaces whatever handler an earlier ceremony
		// left on the shared flash listener.
		flashListener.EventAnimationTrigger = OnWhiteFlashGiftCerimony;
		_bazaarCeremony.StartCoroutine(PlayCerimonyAnimationSequence());
	}

	protected override IEnumerator PlayCerimonyAnimationSequence()
	{
		_bazaarCeremony.gameObject.collider.enabled = true;
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.PlayAndWait(_rootAnimation, _bazaarCeremony._startAnimationClip));
		_modelContainerInstance.PlayAnimationOpenChosen();
		_modelContainerInstance.ShowChosenEffect();
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.WaitWhileIsplaying(_modelContainerInstance.animation));
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.PlayAndWait(_bazaarCeremony._whiteFlash));
		BazaarCerimonyEndMessage endMessage = InstantiateEndMessage();
		yield return _bazaarCeremony.StartCoroutine(endMessage.ShowGiftChestMessage(_lootBag));
		// The reveal sound plays only after the end-message coroutine has finished.
		PlayRevealedItemSFX(_lootBag);
		yield return _bazaarCeremony.StartCoroutine(BazaarCeremonyWrapper.WaitForTap());
		endMessage.Hide();
		_bazaarCeremony._backgroundFader.SetActiveRecursively(false);
		_bazaarCeremony.gameObject.collider.enabled = false;
		base.IsFinished = true;
	}

	protected override void CreateContent(BazaarAsset chestType)
	{
		// A reason of 0 is clamped to the first container, as the icon bank does.
		int containerIndex = Mathf.Max(0, (int)(_inAppType - 1));
		_modelContainerInstance = _bazaarCeremony._giftCerimonyContainers[containerIndex].CreateContent(_bazaarCeremony._containerModelAnchor, _bazaarCeremony._containerBackgroundAnchor);
	}

	private void OnWhiteFlashGiftCerimony(string param)
	{
		_bazaarCeremony._backgroundFader.active = true;
		_bazaarCeremony._containerPainel.SetActiveRecursively(false);
	}
}
