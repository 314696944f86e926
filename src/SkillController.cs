/*
 * Groups a character's Skill components into active and passive lists and routes skill use to
 * them. Refresh, run by the constructor, rebuilds both lists from the owner's GameObject and
 * builds a PassiveSkillController over the passive list. The lists are snapshots, so Refresh must
 * run again after skills are added or removed. UseSkill and UseASkill forward to Skill.Use; on
 * success they stamp the skill's target info and report a SkillEvent to the owner's memory.
 * Cooldown helpers, hero skill classification by skillId, and startup of self-targeted stat
 * effects complete the class.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class SkillController 
{
	#region Fields	
	private CharController owner;
	
	public List<Skill> skills;
	public List<PassiveSkill> passiveSkills;
	
	PassiveSkillController _passiveSkillController;

	#region Properties
	public PassiveSkillController PassiveSkillControl
	{
		get
		{
			return _passiveSkillController;
		}
	}
	
	public Targetable LastTarget { get; protected set; }
	public Vector3 LastTargetPos { get; protected set; }	
	#endregion

	#endregion
	
	#region Methods

	public SkillController(CharController owner)
	{
		this.owner = owner;
		Refresh();		
	}

	#region Mutators
	public bool IsAnySkillReady()
	{
		foreach (Skill s in skills)
		{
			if (s.IsReady)
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsUsingSkill()
	{
		foreach (Skill s in skills)
		{
			if (s.IsUsingSkill)
			{
				return true;
			}
		}
		return false;
	}
	
	public float GetFirstSkillCooldownPercentage()
	{
		if (skills.Count > 0)
		{
			return skills[0].CooldownPercentage;
		}
		// Reports 1 when there are no active skills.
		return 1f;
	}
	
	public List<PassiveSkill> PassiveSkills
	{
		get
		{
			return passiveSkills;
		}
	}	
	
	public bool HasPassiveSkill(SkillType type)
	{
		return passiveSkills.Exists (delegate(PassiveSkill obj) {
			return obj.skillType == type;
		});		
	}
	
	public PassiveSkill GetPassiveSkill(SkillType type)
	{
		return passiveSkills.Find (delegate(PassiveSkill obj) {
			return obj.skillType == type;
		});	
	}
	
	/// <summary>
	/// Like GetAreaRadius and GetNeedMainTarget, this requires at least one active skill, or the
	/// list index throws.
	/// </summary>
	public Skill MainSkill
	{
		get
		{
			return skills[0];
		}
	}
	#endregion



	#region Actions
	public void Refresh()
	{
		skills = new List<Skill> ();
		passiveSkills = new List<PassiveSkill> ();			
		foreach(Skill skill in owner.gameObject.GetComponents<Skill>())
		{
			if(skill is PassiveSkill)
			{
				// Passive skills whose lifespan has ended are left out.
				if(!(skill as PassiveSkill).HasLifeSpanEnded)
				{
					passiveSkills.Add (skill as PassiveSkill);
				}
			}
			else if(!(skill is BasicAttackSkill))
			{
				// Basic attacks are excluded, so index 0 is the first non-basic active skill in
				// component order.
				skills.Add (skill);
			}
		}
		
		_passiveSkillController = new PassiveSkillController(passiveSkills);
	}

	public bool UseSkill(Vector3 targetPos, CharController target)
	{		
		return UseSkill (0, targetPos, target);
	}
	
	public bool UseASkill(Vector3 targetPos, CharController target)
	{
		// Uses the first ready skill in list order.
		for (int i=0; i<skills.Count; i++)
		{
			if(skills[i].IsReady)
			{
				return UseSkill(i, targetPos, target);
			}
		}
		return false;
	}

	//the character with a choice should use the position
	//the character with only 1 skill or default will use the target	
	public bool UseSkill (int index, Vector3 targetPos, CharController target)
	{
		// An index past the end returns false instead of throwing.
		if (skills.Count > index)
		{
			bool returnVal = skills[index].Use (targetPos, target);
			if(returnVal)
			{				
				// Only successful uses update the skill's last target, position and time, and only
				// they are reported to memory.
				skills[index].SetInfo (targetPos, target, Time.time);
				if (owner.HasMemory)
				{
					owner.GetMemory().EventReport (new SkillEvent(Time.time, targetPos));
				}
			}
			return returnVal;		
		}
		return false;
	}

	public void SetCooldown (int index, float duration)
	{
		// A negative index applies the cooldown to every active skill.
		if (index < 0)
		{
			foreach (Skill skill in skills)
			{
				skill.ForceCooldown (duration);
			}
		}
		else
		{
			skills[index].ForceCooldown (duration);
		}
	}
	
	public void AddCooldown (int index, float duration)
	{
		if (index < 0)
		{
			foreach (Skill skill in skills)
			{
				// Extends the remaining cooldown: 2 s left plus 3 gives 5 s from now.
				skill.ForceCooldown (skill.CooldownTime+duration);
			}
		}
		else
		{
			skills[index].ForceCooldown (skills[index].CooldownTime+duration);
		}
	}
	
	public float GetAreaRadius
	{
		get
		{			
			return skills[0].GetAreaRadius();
		}
	}
	
	public bool GetNeedMainTarget
	{
		get
		{			
			return skills[0].GetNeedMainTarget();
		}
	}
		
	public bool IsAttackSkill()
	{
		Hero h = owner as Hero;
		if (h != null)
		{
			// Same list as the static overload, but a non-hero owner yields false instead of
			// requiring a Hero.
			return h.skillId==SkillId.BludgeonerDoomBlade ||
				h.skillId==SkillId.CannonBombard ||
				h.skillId==SkillId.HealerMindControl ||
				h.skillId==SkillId.PikemanPull ||
				h.skillId==SkillId.WizardSunshield;
		}
		return false;
	}
	
	public static bool IsAttackSkill(Hero h)
	{	
		// Expects a non-null Hero.
		return h.skillId==SkillId.BludgeonerDoomBlade ||
			   h.skillId==SkillId.CannonBombard ||
			   h.skillId==SkillId.HealerMindControl ||
			   h.skillId==SkillId.PikemanPull ||
			   h.skillId==SkillId.WizardSunshield;
	}
	
	public bool IsFriendlySkill()
	{
		Hero h = owner as Hero;
		if (h != null)
		{
			return h.skillId==SkillId.MountedShield ||
				h.skillId==SkillId.MeleeBerserker;
		}
		return false;
	}

	public static bool IsFriendlySkill(Hero h)
	{	
		return 	h.skillId==SkillId.MountedShield ||
				h.skillId==SkillId.MeleeBerserker;
	}
	
	public bool IsPlacementSkill()
	{
		Hero h = owner as Hero;
		if (h != null)
		{
			// Only the summoner's summon counts as a placement skill.
			return h.skillId == SkillId.SummonerSummon;
		}
		return false;
	}
	
	public void StartStatEffectSkills()
	{
		foreach (PassiveSkill p in passiveSkills)
		{
			if (p is StatEffectSkill)
			{
				// Only stat effects flagged for self use are aimed at the owner and fired here.
				if ((p as StatEffectSkill).selfUse == 1)
				{
					(p as StatEffectSkill).target = owner;
					p.Use ();
				}
			}
		}
	}
	#endregion


	#endregion
	
}
