/*
 * Plays the ceremony for a scroll chest. The scrolls are looked up from the chest's table row when
 * Play starts. Then the chest opens, a single white flash plays, and the scroll panel shows the
 * scrolls before the end message and end clip. IsFinished becomes true only after the end clip and
 * the collider switch-off.
 */
using System.Collections;
using UnityEngine;

public class BazaarScrollsCeremony : BazaarCeremonyWrapper
{
	private BazaarAsset _chestType;

	private SchemaTBTableBazaar.SchemaBazaarChests _scrollChest;

	private ScrollAsset[] _contentScrolls;

	public BazaarScrollsCeremony(BazaarCeremony bazaarCeremony, BazaarAsset chestType, SchemaTBTableBazaar.SchemaBazaarChests scrollChest)
		: base(bazaarCeremony)
	{
		_chestType = chestType;
		_scrollChest = scrollChest;
	}

	public override void Play()
	{
		base.IsFinished = false;
		SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.chestOpenSFX);
		CreateContent(_chestType);
		AnimationEventListener component = _bazaarCeremony._whiteFlash.GetComponent<AnimationEventListener>();
		// The scrolls are looked up before the coroutine starts, because the sequence reads
		// _contentScrolls once the chest has opened.
		_contentScrolls = TBTable.Info.Bazaar.GetScrollsInChest(_scrollChest);
		component.EventAnimationTrigger = OnWhiteFlashScrollCerimony;
		_bazaarCeremony.StartCoroutine(PlayCerimonyAnimationSequence());
	}

	protected override IEnumerator PlayCerimonyAnimationSequence()
	{
		// The ceremony's collider stays enabled for the whole sequence and is switched off just
		// before IsFinished is set.
		_bazaarCeremony.gameObject.collider.enabled = true;
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.PlayAndWait(_rootAnimation, _bazaarCeremony._startAnimationClip));
		_modelContainerInstance.PlayAnimationOpenChosen();
		_modelContainerInstance.ShowChosenEffect();
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.WaitWhileIsplaying(_modelContainerInstance.animation));
		// The scroll panel is initialised only after the flash has finished playing.
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.PlayAndWait(_bazaarCeremony._whiteFlash));
		_bazaarCeremony._contentScrollPanel.Init();
		yield return _bazaarCeremony.StartCoroutine(_bazaarCeremony._contentScrollPanel.ShowContents(_contentScrolls));
		// Two taps end the ceremony: the first dismisses the scrolls and the second dismisses the
		// end message.
		yield return _bazaarCeremony.StartCoroutine(BazaarCeremonyWrapper.WaitForTap());
		_bazaarCeremony._contentScrollPanel.Hide();
		BazaarCerimonyEndMessage endMessage = InstantiateEndMessage();
		yield return _bazaarCeremony.StartCoroutine(endMessage.ShowScrollChestMessage());
		yield return _bazaarCeremony.StartCoroutine(BazaarCeremonyWrapper.WaitForTap());
		endMessage.Hide();
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.PlayAndWait(_rootAnimation, _bazaarCeremony._endAnimationClip));
		_bazaarCeremony.gameObject.collider.enabled = false;
		base.IsFinished = true;
	}

	private void OnWhiteFlashScrollCerimony(string param)
	{
		_bazaarCeremony._backgroundFader.active = true;
		_bazaarCeremony._containerPainel.SetActiveRecursively(false);
	}
}
