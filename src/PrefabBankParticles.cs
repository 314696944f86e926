/*
 * Plain serializable group of effect references for character abilities, enemies and level-ups. It
 * is stored inside another object rather than attached as a component. Three slots are per-element
 * tables, so the effect they yield depends on the damage element.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabBankParticles
{
	public VisualEffect archerBurningGround;

	/// <summary>
	/// Read these tables with GetPrefabForElement, which returns null for an element that has no
	/// entry.
	/// </summary>
	public ParticlesByElement cannoneerNormalTargetByElement;
	public ParticlesByElement cannoneerNormalWeaponByElement;
	public VisualEffect cannoneerBombardTarget;
	public VisualEffect cannoneerBombardWeapon;

	public VisualEffect healerMindControlWeapon;

	public VisualEffect meleeBerserkerCaster;
	public VisualEffect meleeBerserkerWeapon;

	public VisualEffect pikemanPullSuck;
	public VisualEffect pikemanPullWeapon;

	public VisualEffect summonerSummonTarget;
	public VisualEffect summonerSummonWeapon;

	public VisualEffect healerHealTarget;
	public VisualEffect healerHealTargetEnemy;
	public VisualEffect healerHealWeapon;

	public VisualEffect summonerDrainLifeTarget;
	public VisualEffect summonerDrainLifeWeapon;
	public VisualEffect summonerDrainLifeWeaponEnemy;

	public ParticlesByElement wizardLightingTargetByElement;

	public VisualEffect castleBossBombardTarget;

	public VisualEffect forestSuicideExplosion;

	/// <summary>
	/// The level-up effects are plain GameObjects, not VisualEffect components like the other
	/// slots.
	/// </summary>
	public GameObject levelUp;
	public GameObject levelUpLite;
	public GameObject levelUpArmory;

	public VisualEffect[] wizardDefaultWeapon;
}
