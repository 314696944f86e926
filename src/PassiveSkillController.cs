/*
 * Splits passive skills into two PassiveSkillsOperations sets, one for character targets and one
 * for gate targets, and forwards each combat stage call to one of them. Overloads pick the set:
 * damage stages with a CharController go to the character set, and damage stages with a
 * GateTargetable go to the gate set. Heal stages go to the character set for both target kinds.
 * The info struct is passed by ref, so skills can change it in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveSkillController {
	/// <summary>
	/// Passive skills against characters.
	/// </summary>
	private PassiveSkillsOperations _passiveSkillsAgainstChars;
	/// <summary>
	/// Passive skills against gates.
	/// </summary>
	private PassiveSkillsOperations _passiveSkillsAgainstGates;

	/// <summary>
	/// Both sets must exist before Setup runs, because Setup adds into them.
	/// </summary>
	public PassiveSkillController(List<PassiveSkill> skills) {
		_passiveSkillsAgainstChars = new PassiveSkillsOperations();
		_passiveSkillsAgainstGates = new PassiveSkillsOperations();

		Setup(skills);
	}

	/// <summary>
	/// Skills are sorted by SkillTargetType, and skills of any other target type land in neither
	/// set, so they are never updated here.
	/// </summary>
	public void Setup(List<PassiveSkill> skills) {
		foreach(var skill in skills) {
			switch(skill.SkillTargetType) {
			case SkillTargetType.CharController:
				_passiveSkillsAgainstChars.Add(skill);
				break;
			case SkillTargetType.Gate:
				_passiveSkillsAgainstGates.Add(skill);
				break;
			}
		}
	}

	public void UpdatePreDamageDone(ref DamageInfos damageInfo, CharController target) {
		_passiveSkillsAgainstChars.UpdatePreDamageDone(ref damageInfo, target);
	}

	public void UpdatePosDamageDone(ref DamageInfos damageInfo, CharController target) {
		_passiveSkillsAgainstChars.UpdatePosDamageDone(ref damageInfo, target);
	}

	/// <summary>
	/// The Take methods here forward to the operations set's Taken methods.
	/// </summary>
	public void UpdatePreDamageTake(ref DamageInfos damageInfo, CharController target) {
		_passiveSkillsAgainstChars.UpdatePreDamageTaken(ref damageInfo, target);
	}
	
	public void UpdatePosDamageTake(ref DamageInfos damageInfo, CharController target) {
		_passiveSkillsAgainstChars.UpdatePosDamageTaken(ref damageInfo, target);
	}

	public void UpdatePreHealReceived(ref HealInfos healInfo, CharController target) {
		_passiveSkillsAgainstChars.UpdatePreHealReceived(ref healInfo, target);
	}
	
	public void UpdatePosHealReceived(ref HealInfos healInfo, CharController target) {
		_passiveSkillsAgainstChars.UpdatePosHealReceived(ref healInfo, target);
	}

	public void UpdatePreHealDone(ref HealInfos healInfo, CharController target) {
		_passiveSkillsAgainstChars.UpdatePreHealDone(ref healInfo, target);
	}
	
	public void UpdatePosHealDone(ref HealInfos healInfo, CharController target) {
		_passiveSkillsAgainstChars.UpdatePosHealDone(ref healInfo, target);
	}

	/// <summary>
	/// The gate damage overloads use the gate set, so skills sorted as character skills do not fire
	/// against gates.
	/// </summary>
	public void UpdatePreDamageDone(ref DamageInfos damageInfo, GateTargetable target) {
		_passiveSkillsAgainstGates.UpdatePreDamageDone(ref damageInfo, target);
	}
	
	public void UpdatePosDamageDone(ref DamageInfos damageInfo, GateTargetable target) {
		_passiveSkillsAgainstGates.UpdatePosDamageDone(ref damageInfo, target);
	}
	
	public void UpdatePreDamageTake(ref DamageInfos damageInfo, GateTargetable target) {
		_passiveSkillsAgainstGates.UpdatePreDamageTaken(ref damageInfo, target);
	}
	
	public void UpdatePosDamageTake(ref DamageInfos damageInfo, GateTargetable target) {
		_passiveSkillsAgainstGates.UpdatePosDamageTaken(ref damageInfo, target);
	}
	
	/// <summary>
	/// Unlike the gate damage overloads, these heal overloads forward to the character set, passing
	/// the gate as target.
	/// </summary>
	public void UpdatePreHealReceived(ref HealInfos healInfo, GateTargetable target) {
		_passiveSkillsAgainstChars.UpdatePreHealReceived(ref healInfo, target);
	}
	
	public void UpdatePosHealReceived(ref HealInfos healInfo, GateTargetable target) {
		_passiveSkillsAgainstChars.UpdatePosHealReceived(ref healInfo, target);
	}
	
	public void UpdatePreHealDone(ref HealInfos healInfo, GateTargetable target) {
		_passiveSkillsAgainstChars.UpdatePreHealDone(ref healInfo, target);
	}
	
	public void UpdatePosHealDone(ref HealInfos healInfo, GateTargetable target) {
		_passiveSkillsAgainstChars.UpdatePosHealDone(ref healInfo, target);
	}
}
