/*
 * Keeps a character's recent combat and skill events for a fixed duration and answers time-window
 * queries over them. UpdateMemory drops events older than that duration. It first folds expired
 * damage events into per-attacker long-term totals, so DamageDueEachAggressor still counts them.
 * Every damage source's name is kept separately and never expires. UpdateMemory must be called
 * periodically for expiry to happen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Memory
{
	private List<MemoryEvent> _memory;
	private float _memoryDuration;
	private HashSet<string> _others;
	private Dictionary<string, float> _longTermData;
	private string _ownerName;
	private bool _justDidDamage;
	private CombatEventAttack _lastAttack;

	public Memory(float memoryDuration, string ownerName)
	{
		this._memory = new List<MemoryEvent>();
		this._ownerName = ownerName;
		this._memoryDuration = memoryDuration;
		this._others = new HashSet<string>();
		this._longTermData = new Dictionary<string, float>(); 
		this._lastAttack = null;
	}

	public List<MemoryEvent> Read()
	{
		return _memory;
	}

	public bool CheckLastAttackTimeRange(float seconds)
	{
		// False until an attack is reported; after that, true when the last attack happened less
		// than the given seconds ago.
		return _lastAttack != null && Time.time - _lastAttack.EventTime < seconds;
	}

	public void ReportLastAttack(CombatEventAttack cea)
	{
		_lastAttack = cea;
	}

	public void EventReport(MemoryEvent report)
	{
		_memory.Add(report);

		if (report is CombatEventDamage)
		{
			_others.Add((report as CombatEventDamage).OtherName);
		}
	}

	public void UpdateMemory()
	{ 
		// With duration 5, an event at time 2 is removed at time 7.5 because 5.5 > 5. The --i
		// keeps the loop on the element that shifted into its slot.
		for (int i = 0; i < _memory.Count; ++i)
		{
			if(Time.time - _memory[i].EventTime > _memoryDuration)
			{
				if(_memory[i] is CombatEventDamage)
				{
					Save(_memory[i] as CombatEventDamage);
				}
				_memory.Remove(_memory[i]);
				--i;
			}
		}
	}

	public float DamageTakenLastSeconds(float seconds)
	{
		float DamageAggregated = 0;

		// Only events still in short-term memory are summed, so once UpdateMemory has run the
		// window is in effect capped by the memory duration.
		foreach (var item in _memory)
		{
			if (item is CombatEventDamage)
			{
				CombatEventDamage ced = item as CombatEventDamage;

				if (Time.time - ced.EventTime < seconds)
				{
					DamageAggregated += ced.DamageTaken;
				}
			}
		}
		return DamageAggregated;
	}

	public bool SkillUsedLastSeconds(float seconds)
	{ 
		foreach (var item in _memory)
		{
			if (item is SkillEvent)
			{
				SkillEvent se = item as SkillEvent;

				if (Time.time - se.EventTime < seconds)
				{
					return true;
				}
			}
		}
		return false;
	}

	//just to check if its working
	public void DebugAllEvents()
	{
		Debug.Log("-------------------------------------------");


		foreach (var item in _memory)
		{
			item.LogEvent();
		}

		Debug.Log("-------------------------------------------");

		foreach (var item in GetAgressorsNames())
		{
			float damage;
			_longTermData.TryGetValue(item, out damage);
			Debug.Log("Name: " + item + " Damage: " + damage);
		}
	}

	public void LogLongTermMemory()
	{
		Debug.Log("------------------------------------------- \n Showing results for " + _ownerName);

		foreach (var item in GetAgressorsNames())
		{
			float damage;
			_longTermData.TryGetValue(item, out damage);
			Debug.Log("Name: " + item + " Damage: " + damage);
		}
	}

	public string[] GetAgressorsNames()
	{
		string[] names = new string[_others.Count];

		int i = 0;
		foreach (var item in _others)
		{
			names[i++] = item;
		}

		return names;
	}

	public Dictionary<string, float> DamageDueEachAggressor()
	{
		Dictionary<string, float> damageAggregator = new Dictionary<string, float>();

		foreach (var item in _memory)
		{
			if (item is CombatEventDamage)
			{
				CombatEventDamage ced = item as CombatEventDamage;

				float damage;
				if (damageAggregator.TryGetValue(ced.OtherName, out damage))
				{
					damageAggregator.Remove(ced.OtherName);
					damageAggregator.Add(ced.OtherName, ced.DamageTaken + damage);
				}
				else
				{
					damageAggregator.Add(ced.OtherName, ced.DamageTaken);
				}
			}
		}

		// Long-term totals are then added per name. Recent hits of 10 and 5 from A plus a saved 20
		// give A a total of 35. Names found only in long-term memory appear with their saved
		// total.
		foreach (var item in _longTermData.Keys)
		{
			float itemDmg;
			float aggrDmg;
			if (damageAggregator.TryGetValue(item, out aggrDmg))
			{
				damageAggregator.Remove(item);

				_longTermData.TryGetValue(item, out itemDmg);

				damageAggregator.Add(item, itemDmg + aggrDmg); 
			}
			else
			{
				_longTermData.TryGetValue(item, out itemDmg);
				damageAggregator.Add(item, itemDmg);
			}
		}


		return damageAggregator;
	}

	public void Save(CombatEventDamage ced)
	{
		float damage;
		// Adds the expired hit to the attacker's running total, creating the entry on its first
		// hit.
		if (_longTermData.TryGetValue(ced.OtherName, out damage))
		{
			_longTermData.Remove(ced.OtherName);
			_longTermData.Add(ced.OtherName, ced.DamageTaken + damage);
		}
		else
		{
			_longTermData.Add(ced.OtherName, ced.DamageTaken);
		}
	}
}
