using System.Collections.Generic;

/// <summary>
/// The buffs and debuffs on one character. A buff of a type already running only refreshes that
/// buff's expiry instead of stacking its effect.
/// </summary>
public class BuffList
{
	private CharController _owner;

	private List<Buff> _buffs;

	public BuffList(CharController owner)
	{
		_owner = owner;
		_buffs = new List<Buff>();
	}

	public void Add(Buff b)
	{
		Buff running = GetBuffByType(b.effectType);
		if (running != null)
		{
			running.UpdateBuff(b);
			return;
		}
		b.AddBuff(_owner);
		_buffs.Add(b);
	}

	public void Update()
	{
		// A copy is walked, as a buff ending can mind control the owner and add buffs meanwhile.
		foreach (Buff b in _buffs.ToArray())
		{
			if (!b.IsRemovable)
			{
				b.Update(_owner);
			}
		}
		_buffs.RemoveAll(b => b.IsRemovable);
	}

	public bool HasBuff(EffectType type)
	{
		return GetBuffByType(type) != null;
	}

	public Buff GetBuffByType(EffectType type)
	{
		return _buffs.Find(b => b.effectType == type && !b.IsRemovable);
	}

	public void Remove(EffectType type)
	{
		RemoveWhere(b => b.effectType == type);
	}

	public void RemoveDebuffs()
	{
		RemoveWhere(b => b.IsDebuff);
	}

	/// <summary>
	/// Undoes every running buff, as on a respawn.
	/// </summary>
	public void Reset()
	{
		RemoveWhere(b => true);
	}

	private void RemoveWhere(System.Predicate<Buff> match)
	{
		foreach (Buff b in _buffs.ToArray())
		{
			if (!b.IsRemovable && match(b))
			{
				b.DestroyBuff(_owner);
			}
		}
		_buffs.RemoveAll(b => b.IsRemovable);
	}
}
