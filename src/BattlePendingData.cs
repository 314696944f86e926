/*
 * Persists the ids and remaining life of up to three heroes and one mercenary, plus a PvP flag, in
 * ValteRixPlayerPrefs, so the data outlives the process. Each value has its own key: hero keys are
 * built from a slot index, so slot 1 uses "HeroSlot1Id" and "HeroSlot1Life". A non-empty stored id
 * is what marks a slot as pending. Setters save after writing; ClearLifeData resets ids to empty
 * and lives to 0.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Battle pending data
/// Used when battle was started and one of objects: hero/mercenary was used in it.
/// In this case, life statistics should be send to backend in the next request (login or battle source).
/// </summary>
public class BattlePendingData
{
	/// <summary>
	/// Hero slot count; every slot loop and bounds check uses it.
	/// </summary>
	public const int _heroSlots = 3;
	const string _heroIdString = "HeroSlot{0:d}Id";
	const string _heroLifeString = "HeroSlot{0:d}Life";
	const string _mercenaryIdString = "MercenaryId";
	const string _mercenaryLifeString = "MercenaryLife";
	const string _pvpNotPenalizeIdString = "PvpNotPenalize";

	public BattlePendingData()
	{

	}

	/// <summary>
	/// Slots are filled in the dictionary's enumeration order, starting at 0. Entries past the
	/// third are dropped by SetHeroLife's bounds check. Slots not reached keep their earlier
	/// values; with two heroes, slot 2 is left untouched.
	/// </summary>
	public void SetLifeData(Dictionary<string, float> remainingLife, string mercenaryId, float remainingMercenaryLife)
	{
		int heroIndex = 0;

		foreach (KeyValuePair<string, float> heroLife in remainingLife)
		{
			SetHeroLife(heroIndex, heroLife.Key, heroLife.Value);

			++heroIndex;
		}

		SetMercenaryLife(mercenaryId, remainingMercenaryLife);
	}

	public void ClearLifeData()
	{
		for (int i = 0; i < _heroSlots; ++i)
		{
			ValteRixPlayerPrefs.SetString(string.Format(_heroIdString, i), string.Empty);
			ValteRixPlayerPrefs.SetFloat(string.Format(_heroLifeString, i), 0);
		}

		ValteRixPlayerPrefs.SetString(_mercenaryIdString, string.Empty);
		ValteRixPlayerPrefs.SetFloat(_mercenaryLifeString, 0);
	}

	/// <summary>
	/// If hero id is not empty, than writed life date is pending
	/// </summary>
	public bool IsPendingLifeData()
	{
		bool hasPendingData = false;

		for (int i = 0; i < _heroSlots; ++i)
		{
			string heroId = ValteRixPlayerPrefs.GetString(string.Format(_heroIdString, i));
			// Any one non-empty id among the three slots or the mercenary makes the result true.
			hasPendingData = hasPendingData || !string.IsNullOrEmpty(heroId);
		}

		string mercenaryId = ValteRixPlayerPrefs.GetString(_mercenaryIdString);
		hasPendingData = hasPendingData || !string.IsNullOrEmpty(mercenaryId);

		return hasPendingData;
	}

	/// <summary>
	/// Convert all pending hero life data to dictionary id:life
	/// </summary>
	public Dictionary<string, float> GetHeroesData()
	{
		Dictionary<string, float> heroLives = new Dictionary<string, float>();

		for (int i = 0; i < _heroSlots; ++i)
		{
			string id = GetHeroId(i);

			if (!string.IsNullOrEmpty(id))
			{
				// Slots holding the same id collapse into one entry, and the later slot's life
				// wins.
				heroLives[id] = GetHeroLife(i);
			}
		}

		return heroLives;
	}

	public void SetHeroLife(int slot, string id, float life)
	{
		// Indices of 3 or more are ignored without writing or saving.
		if (slot < _heroSlots)
		{
			ValteRixPlayerPrefs.SetString(string.Format(_heroIdString, slot), id);
			ValteRixPlayerPrefs.SetFloat(string.Format(_heroLifeString, slot), life);

			ValteRixPlayerPrefs.Save();
		}
	}

	public string GetHeroId(int slot)
	{
		if (slot < _heroSlots)
		{
			string heroId = ValteRixPlayerPrefs.GetString(string.Format(_heroIdString, slot));
			if (heroId == null) { heroId = string.Empty; }
			return heroId;
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns the life in the first slot whose stored id equals the given one, or 0 when no slot
	/// matches.
	/// </summary>
	public float GetHeroLife(string id)
	{
		for (int i = 0; i < _heroSlots; ++i)
		{
			string slotHeroId = ValteRixPlayerPrefs.GetString(string.Format(_heroIdString, i));
			if (slotHeroId == id)
			{
				return ValteRixPlayerPrefs.GetFloat(string.Format(_heroLifeString, i));
			}
		}

		return 0f;
	}

	public float GetHeroLife(int slot)
	{
		if (slot < _heroSlots)
		{
			return ValteRixPlayerPrefs.GetFloat(string.Format(_heroLifeString, slot));
		}

		return 0f;
	}

	public void SetMercenaryLife(string id, float life)
	{
		ValteRixPlayerPrefs.SetString(_mercenaryIdString, id);
		ValteRixPlayerPrefs.SetFloat(_mercenaryLifeString, life);

		ValteRixPlayerPrefs.Save();
	}
	
	public string GetMercenaryId()
	{
		string mercenaryId = ValteRixPlayerPrefs.GetString(_mercenaryIdString);
		if (mercenaryId == null) { mercenaryId = string.Empty; }
		return mercenaryId;
	}

	public float GetMercenaryLife()
	{
		return ValteRixPlayerPrefs.GetFloat(_mercenaryLifeString);
	}

	/// <summary>
	/// The flag is stored as an int (1 set, 0 cleared); GetPVPNotPenalizePlayer turns any nonzero
	/// value into true.
	/// </summary>
	public void SetPVPNotPenalizePlayer()
	{
		ValteRixPlayerPrefs.SetInt(_pvpNotPenalizeIdString, 1);

		ValteRixPlayerPrefs.Save();
	}

	public void ClearPVPNotPenalizePlayer()
	{
		ValteRixPlayerPrefs.SetInt(_pvpNotPenalizeIdString, 0);

		ValteRixPlayerPrefs.Save();
	}

	public bool GetPVPNotPenalizePlayer()
	{
		return Convert.ToBoolean(ValteRixPlayerPrefs.GetInt(_pvpNotPenalizeIdString));
	}
}
