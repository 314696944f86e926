/*
 * Plays the ceremony for a chest that holds items for several heroes. After the chest opens, each
 * hero's items are shown in turn on the shared item panel next to that hero's model, and an end
 * message and end clip close the ceremony. The current hero is kept in _currentCharacter so the
 * white-flash handler, which receives only a string, can set up the right character panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BazaarItemsCeremony : BazaarCeremonyWrapper
{
	private BazaarAsset _chestType;

	private Dictionary<CharType, Item[]> _contentItems;

	private CharType _currentCharacter;

	public BazaarItemsCeremony(BazaarCeremony bazaarCeremony, BazaarAsset chestType, Dictionary<CharType, Item[]> contentItems)
		: base(bazaarCeremony)
	{
		_chestType = chestType;
		_contentItems = contentItems;
	}

	public override void Play()
	{
		base.IsFinished = false;
		SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.chestOpenSFX);
		CreateContent(_chestType);
		AnimationEventListener component = _bazaarCeremony._whiteFlash.GetComponent<AnimationEventListener>();
		component.EventAnimationTrigger = OnWhiteFlashItemCerimony;
		_bazaarCeremony.StartCoroutine(PlayCerimonyAnimationSequence());
	}

	/// <summary>
	/// After the chest opens, each hero in turn gets a white flash (which sets up his panel), his
	/// items and a tap; the end message and end clip follow.
	/// </summary>
	protected override IEnumerator PlayCerimonyAnimationSequence()
	{
		_bazaarCeremony.gameObject.collider.enabled = true;
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.PlayAndWait(_rootAnimation, _bazaarCeremony._startAnimationClip));
		_modelContainerInstance.PlayAnimationOpenChosen();
		_modelContainerInstance.ShowChosenEffect();
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.WaitWhileIsplaying(_modelContainerInstance.animation));
		// Init runs once. Between heroes the panel is cleared only by ResetContents in the flash
		// handler.
		_bazaarCeremony._contentItemPainel.Init();
		// With an empty dictionary no flash plays, so the handler never runs and the sequence goes
		// straight to the end message.
		foreach (KeyValuePair<CharType, Item[]> heroItems in _contentItems)
		{
			// This must be set before the flash plays, because the flash handler reads it.
			_currentCharacter = heroItems.Key;
			yield return _bazaarCeremony.StartCoroutine(AnimationUtil.PlayAndWait(_bazaarCeremony._whiteFlash));
			yield return _bazaarCeremony.StartCoroutine(_bazaarCeremony._contentItemPainel.ShowContents(heroItems.Value));
			yield return _bazaarCeremony.StartCoroutine(BazaarCeremonyWrapper.WaitForTap());
		}
		_bazaarCeremony._contentItemPainel.Hide();
		_bazaarCeremony._characterPainel.Hide();
		BazaarCerimonyEndMessage endMessage = InstantiateEndMessage();
		yield return _bazaarCeremony.StartCoroutine(endMessage.ShowChestMessage());
		yield return _bazaarCeremony.StartCoroutine(BazaarCeremonyWrapper.WaitForTap());
		endMessage.Hide();
		yield return _bazaarCeremony.StartCoroutine(AnimationUtil.PlayAndWait(_rootAnimation, _bazaarCeremony._endAnimationClip));
		_bazaarCeremony.gameObject.collider.enabled = false;
		base.IsFinished = true;
	}

	private void OnWhiteFlashItemCerimony(string param)
	{
		_bazaarCeremony._backgroundFader.active = true;
		_bazaarCeremony._contentItemPainel.ResetContents();
		_bazaarCeremony._containerPainel.SetActiveRecursively(false);
		_bazaarCeremony._characterPainel.Hide();
		// Hide returns the previous hero model and deactivates the whole panel, so the panel is
		// reactivated before Setup places the new hero.
		_bazaarCeremony._characterPainel.gameObject.SetActiveRecursively(true);
		_bazaarCeremony._characterPainel.Setup(_currentCharacter);
	}
}
