/*
 * Runs a headless duel between two stat snapshots and logs how the fight goes. Pressing the
 * on-screen button copies stats from the two CharController fields into the SimulatedPlayer pair.
 * It then loops fixed 0.033-second steps until one life drops to zero or below. Each step ticks
 * both cooldowns and walks each side toward the other until it is within its attack distance. A
 * side attacks when its cooldown has run out, and DoDamageSimulation applies dodge, critical and
 * resistance multipliers before the armor roll.
 */
using UnityEngine;


public class BattleSimulator : MonoBehaviour {

	[System.Serializable]
	public class SimulatedPlayer
	{		
		public float playerPos;
		public StatSet Player;
		public PassiveSkill[] playerPassives;
		public Skill playerSkill;		
		public CharType playerType;
		public DamageType dmgType;
		public float currentLife;
		public float cooldownTimer;
		public int playerLVL = 1;
		public CriticalController dodgeController = new CriticalController();
		public CriticalController criticalController = new CriticalController();
		
		public void Update(float seconds)
		{
			cooldownTimer -= seconds;
		}
		
		public bool TryAndMakeAttack()
		{
			if(cooldownTimer <= 0)
			{
				// Cooldown is the reciprocal of attack speed, so an attackSpeed of 2 gives 0.5
				// seconds, about 15 steps of 0.033.
				cooldownTimer = 1/Player.attackSpeed;
				return true;
			}
			return false;
		}
		
		
		public void CopyStats(CharController copy)
		{
			this.playerLVL = copy.status.level;

			this.Player = copy.status.currentStats.Copy();
			this.playerType = copy.CharType;			
			this.currentLife = copy.CurrentStats.maxLife;
			this.cooldownTimer = 0;
			this.dmgType = DamageType.Melee;
		}
	}
	
	public CharController copy1;
	public CharController copy2;
	
	public SimulatedPlayer p1;
	public SimulatedPlayer p2;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	void IterateStep(float seconds)
	{
		p1.Update(seconds);
		p2.Update(seconds);
		
		// dist is taken once, before either side moves, and is p1 minus p2. p1 moves against its
		// sign and p2 with it, so both close the gap. Example: p1 at 0 and p2 at 10 give dist -10,
		// so p1 moves up and p2 moves down.
		float dist = p1.playerPos - p2.playerPos;
		
		if(p1.Player.attackDistance >= Mathf.Abs(dist))
		{
			if(p1.TryAndMakeAttack())
			{
				DoDamageSimulation(p1, p2);
			}
		}
		else
		{
			p1.playerPos -= Mathf.Sign(dist)*seconds*p1.Player.walkSpeed;	
		}
		
		if(p2.Player.attackDistance >= Mathf.Abs(dist))
		{
			if(p2.TryAndMakeAttack())
			{
				DoDamageSimulation(p2, p1);
			}
		}
		else
		{
			p2.playerPos += Mathf.Sign(dist)*seconds*p2.Player.walkSpeed;	
		}
	}
	
	void OnGUI()
	{
		if (GUI.Button (new Rect (10,10,130,100), "Simulate")) 
		{
			p1.CopyStats(copy1);
			p2.CopyStats(copy2);
			
			StartSimulation();
		}
	}

	void DisablePlayer(SimulatedPlayer p, float seconds)
	{
		
	}

	void StartSimulation()
	{
		int i = 0;
		while(p1.currentLife>0 && p2.currentLife > 0)
		{
			IterateStep(0.033f);
			i++;
			
			if(i%30 == 0)
			{
				Debug.Log("p1Life: " + p1.currentLife);
				Debug.Log("p2Life: " + p2.currentLife);
				Debug.Log("step: " + i);
			}
		}
		
		Debug.Log("p1Life: " + p1.currentLife);
		Debug.Log("p2Life: " + p2.currentLife);
		Debug.Log("step: " + i);
	}
	
	void DoDamageSimulation(SimulatedPlayer aggressor,SimulatedPlayer victim)
	{
		float damageMult = 1;
		
		if(victim.dodgeController.Get(victim.Player.dodge)) 
			return;
		
		if(aggressor.criticalController.Get(aggressor.Player.critical))
		{
			// Example: criticalDamage 0.5 makes a critical hit deal 1.5 times, and a
			// meleeResistence of 0.2 then scales that to 1.2.
			damageMult *= 1+aggressor.Player.criticalDamage;
		}
		
		if(aggressor.dmgType == DamageType.Melee)
		{
			damageMult *= 1f-victim.Player.meleeResistence;
		}
		else if(aggressor.dmgType == DamageType.Projectile)
		{
			damageMult *= 1f- victim.Player.projectileResistence;
		}
		else if(aggressor.dmgType == DamageType.Spell)
		{
			damageMult *= 1f - victim.Player.skillResistence;	
		}
		
		float dmg;
		if(aggressor.playerType == CharType.Mounted)
		{
			dmg = aggressor.Player.damage.
				RollDamageWithArmor(damageMult,
								victim.Player.armor,
								CharType.Mounted, 1);	
		}
		else
		{
			dmg = aggressor.Player.damage.
				RollDamageWithArmor(damageMult,
								victim.Player.armor,
								CharType.NotPlayerType, 0);
		}
		
		
		victim.currentLife-=dmg;
	}
	
}
