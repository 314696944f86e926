/*
 * Routes passive skills into per-event lists and runs them when a damage or heal passes through a
 * pre or post phase. Add files each skill under the one list its UpdatePolitics names. Each Update
 * method then walks that list in insertion order and passes the same info by ref, so each skill
 * sees the changes made by those before it. The same lists serve character and gate targets, and
 * the target type picks the ResolveSkill overload. The serializable schema classes hold per-skill
 * settings that CreateUsingSchema reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveSkillsOperations
{
	/// <summary>
	/// Each list stays null until the first skill of its phase is added, which is why every Update
	/// method returns early on null.
	/// </summary>
	protected List<PassiveSkill> _preDamageTaken;
	protected List<PassiveSkill> _preDamageDone;
	protected List<PassiveSkill> _preHealReceived;
	protected List<PassiveSkill> _preHealDone;
	
	protected List<PassiveSkill> _posDamageTaken;
	protected List<PassiveSkill> _posDamageDone;
	protected List<PassiveSkill> _posHealReceived;
	protected List<PassiveSkill> _posHealDone;

	private void CreateIfNullAndAdd(ref List<PassiveSkill> list, PassiveSkill passiveSkill)
	{
		if(list == null)
		{
			list = new List<PassiveSkill>();
		}
		// Lists keep every skill added; nothing here removes one.
		list.Add(passiveSkill);
	}
	
	public void Add(PassiveSkill passiveSkill)
	{
		// A politics value with no case here is dropped silently, and adding the same skill twice
		// makes it resolve twice per event.
		switch(passiveSkill.UpdatePolitics)
		{
		case PassiveSkillUpdatePolitics.PreDamageTaken:
			CreateIfNullAndAdd(ref _preDamageTaken, passiveSkill);
			break;
		case PassiveSkillUpdatePolitics.PreDamageDone:
			CreateIfNullAndAdd(ref _preDamageDone, passiveSkill);
			break;
		case PassiveSkillUpdatePolitics.PreHealReceived:
			CreateIfNullAndAdd(ref _preHealReceived, passiveSkill);
			break;
		case PassiveSkillUpdatePolitics.PreHealDone:
			CreateIfNullAndAdd(ref _preHealDone, passiveSkill);
			break;
		//------------------ POS -----------
		case PassiveSkillUpdatePolitics.PosDamageTaken:
			CreateIfNullAndAdd(ref _posDamageTaken, passiveSkill);
			break;
		case PassiveSkillUpdatePolitics.PosDamageDone:
			CreateIfNullAndAdd(ref _posDamageDone, passiveSkill);
			break;
		case PassiveSkillUpdatePolitics.PosHealReceived:
			CreateIfNullAndAdd(ref _posHealReceived, passiveSkill);
			break;
		case PassiveSkillUpdatePolitics.PosHealDone:
			CreateIfNullAndAdd(ref _posHealDone, passiveSkill);
			break;
		}
	}

	public void UpdatePreDamageTaken(ref DamageInfos damageInfo, CharController target)
	{
		if(_preDamageTaken == null) return;
		
		// The bool each ResolveSkill returns is ignored, so a skill's effect lives only in what it
		// changes on damageInfo or the target. Adding to this list from inside a resolve would
		// make the foreach throw, because List enumeration rejects changes.
		foreach(PassiveSkill op in _preDamageTaken)
		{
			op.ResolveSkill(target, ref damageInfo);
		}
	}
	
	public void UpdatePreDamageDone(ref DamageInfos damageInfo, CharController target)
	{
		if(_preDamageDone == null) return;
		
		foreach(PassiveSkill op in _preDamageDone)
		{
			op.ResolveSkill(target, ref damageInfo);
		}
	}
	
	/// <summary>
	/// Heal lists use the HealInfos overload, which PassiveSkill leaves returning false unless a
	/// subclass such as GroupHealSkill overrides it.
	/// </summary>
	public void UpdatePreHealReceived(ref HealInfos healsInfo, CharController target)
	{
		if(_preHealReceived == null) return;
		
		foreach(PassiveSkill op in _preHealReceived)
		{
			op.ResolveSkill(target, ref healsInfo);
		}
	}
	public void UpdatePreHealDone(ref HealInfos healsInfo, CharController target)
	{
		if(_preHealDone == null) return;
		
		foreach(PassiveSkill op in _preHealDone)
		{
			op.ResolveSkill(target, ref healsInfo);
		}
	}
	/// <summary>
	/// Post-phase methods mirror the pre-phase ones; which phase runs first is up to the caller.
	/// </summary>
	public void UpdatePosDamageTaken(ref DamageInfos damageInfo, CharController target)
	{
		if(_posDamageTaken == null) return;
		
		foreach(PassiveSkill op in _posDamageTaken)
		{
			op.ResolveSkill(target, ref damageInfo);
		}
	}
	
	public void UpdatePosDamageDone(ref DamageInfos damageInfo, CharController target)
	{
		if(_posDamageDone == null) return;
		
		foreach(PassiveSkill op in _posDamageDone)
		{
			op.ResolveSkill(target, ref damageInfo);
		}
	}
	
	public void UpdatePosHealReceived(ref HealInfos healsInfo, CharController target)
	{
		if(_posHealReceived == null) return;
		
		foreach(PassiveSkill op in _posHealReceived)
		{
			op.ResolveSkill(target, ref healsInfo);
		}
	}
	public void UpdatePosHealDone(ref HealInfos healsInfo, CharController target)
	{
		if(_posHealDone == null) return;
		
		foreach(PassiveSkill op in _posHealDone)
		{
			op.ResolveSkill(target, ref healsInfo);
		}
	}	

	//Gates
	public void UpdatePreDamageTaken(ref DamageInfos damageInfo, GateTargetable target)
	{
		// Gate overloads walk the same lists as the character ones. Skills that only override the
		// CharController overloads return false here without calling Use, so a mixed list affects
		// gates only through skills such as GateDamageBonusSkill.
		if(_preDamageTaken == null) return;
		
		foreach(PassiveSkill op in _preDamageTaken)
		{
			op.ResolveSkill(target, ref damageInfo);
		}
	}
	
	public void UpdatePreDamageDone(ref DamageInfos damageInfo, GateTargetable target)
	{
		if(_preDamageDone == null) return;
		
		foreach(PassiveSkill op in _preDamageDone)
		{
			op.ResolveSkill(target, ref damageInfo);
		}
	}
	
	public void UpdatePreHealReceived(ref HealInfos healsInfo, GateTargetable target)
	{
		if(_preHealReceived == null) return;
		
		foreach(PassiveSkill op in _preHealReceived)
		{
			op.ResolveSkill(target, ref healsInfo);
		}
	}
	public void UpdatePreHealDone(ref HealInfos healsInfo, GateTargetable target)
	{
		if(_preHealDone == null) return;
		
		foreach(PassiveSkill op in _preHealDone)
		{
			op.ResolveSkill(target, ref healsInfo);
		}
	}
	public void UpdatePosDamageTaken(ref DamageInfos damageInfo, GateTargetable target)
	{
		if(_posDamageTaken == null) return;
		
		foreach(PassiveSkill op in _posDamageTaken)
		{
			op.ResolveSkill(target, ref damageInfo);
		}
	}
	
	public void UpdatePosDamageDone(ref DamageInfos damageInfo, GateTargetable target)
	{
		if(_posDamageDone == null) return;
		
		foreach(PassiveSkill op in _posDamageDone)
		{
			op.ResolveSkill(target, ref damageInfo);
		}
	}
	
	public void UpdatePosHealReceived(ref HealInfos healsInfo, GateTargetable target)
	{
		if(_posHealReceived == null) return;
		
		foreach(PassiveSkill op in _posHealReceived)
		{
			op.ResolveSkill(target, ref healsInfo);
		}
	}
	public void UpdatePosHealDone(ref HealInfos healsInfo, GateTargetable target)
	{
		if(_posHealDone == null) return;
		
		foreach(PassiveSkill op in _posHealDone)
		{
			op.ResolveSkill(target, ref healsInfo);
		}
	}
}

/// <summary>
/// Setting holders filled from data and passed as object to CreateUsingSchema, which casts them to
/// the type it expects.
/// </summary>
[System.Serializable]
public class PSSchemaDamageOverTimeSkill
{
	public float damagepercentage;
	public float duration;
	public float ticktime;
}

[System.Serializable]
public class PSSchemaDamageReflectionSkill
{
	public float reflectionpercentage;
}

[System.Serializable]
public class PSSchemaDrainLifeSkill
{
	public float drainrate;
}

[System.Serializable]
public class PSSchemaEnrageSkill
{
	public float damageratio;
}

[System.Serializable]
public class PSSchemaExplodeOnKillSkill
{
	public float radius;
	public float damagemultiplier;
}
