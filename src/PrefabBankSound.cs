/*
 * Serializable set of audio clips for loot, spending, chests and item reveals.
 * GetSoundByItemRarity maps an item's rarity to a clip. GetResourceSpentSound maps a currency to
 * its spent clip. PlayRevealedItemSFX uses the rarity lookup for equipment loot and plays the
 * result through SoundManager.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabBankSound
{
	public AudioClip evadeSFX;
	public AudioClip levelUpSFX;
	public AudioClip battleStartSFX;
	public AudioClip battleEndSFX;
	public AudioClip stoneLootCollect;
	public float stoneLootVolume;
	public AudioClip silverLootCollect;
	public float silverLootVolume;
	public AudioClip stoneCollect;
	public AudioClip silverCollect;

	public AudioClip goldSpentSound;
	public AudioClip silverSpentSound;
	public AudioClip stoneSpentSound;

	public AudioClip chestBuySFX;
	public AudioClip chestOpenSFX;

	public AudioClip notChosenCardSFX;
	public AudioClip fineSFX;
	public AudioClip superiorSFX;
	public AudioClip arcaneSFX;
	public AudioClip rareSFX;
	public AudioClip legendarySFX;
	public AudioClip illustriousSFX;
	public AudioClip epicSFX;
	public AudioClip mythicSFX;
	public AudioClip setPartSFX;
	public AudioClip defaultItemSFX;

	public AudioClip GetSoundByItemRarity(Item item)
	{
		// A null item gives no clip, which PlayRevealedItemSFX treats as nothing to play.
		if (item == null)
		{
			return null;
		}

		AudioClip goldAudioClip = null;
		// Rarities without a case fall to default and get defaultItemSFX. The result is null only
		// for a null item or an unassigned clip field.
		switch (item.rarity)
		{
			case ItemRarity.Fine:
				goldAudioClip = fineSFX;
				break;
			case ItemRarity.Superior:
				goldAudioClip = superiorSFX;
				break;
			case ItemRarity.Arcane:
				goldAudioClip = arcaneSFX;
				break;
			case ItemRarity.Legendary:
				goldAudioClip = legendarySFX;
				break;
			case ItemRarity.Illustrious:
				goldAudioClip = illustriousSFX;
				break;
			case ItemRarity.Epic:
				goldAudioClip = epicSFX;
				break;
			case ItemRarity.Mythic:
				goldAudioClip = mythicSFX;
				break;
			case ItemRarity.SetPart:
				goldAudioClip = setPartSFX;
				break;

			default:
				goldAudioClip = defaultItemSFX;
				break;
		}

		return goldAudioClip;
	}

	public AudioClip GetResourceSpentSound(Currency currency)
	{
		AudioClip resourceAudioClip = null;
		// Any currency other than Gold, Silver or Stone keeps the null starting value, so the
		// caller gets no clip.
		switch (currency)
		{
			case Currency.Gold:
				resourceAudioClip = goldSpentSound;
				break;
			case Currency.Silver:
				resourceAudioClip = silverSpentSound;
				break;
			case Currency.Stone:
				resourceAudioClip = stoneSpentSound;
				break;
		}

		return resourceAudioClip;
	}

	public void PlayRevealedItemSFX(LootBag loot)
	{
		AudioClip itemSound = null;
		// Only equipment loot gets a rarity sound; any other surprise item leaves itemSound null,
		// so nothing plays.
		if (loot.Item == SurpriseItem.Equipment)
		{
			itemSound = GetSoundByItemRarity(loot.ItemDescription);
		}

		if (itemSound != null)
		{
			SoundManager.Instance.PlaySoundEffect(itemSound, false);
		}
	}
}
