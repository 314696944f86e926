/*
 * Holds earned experience and animates it. XPAwardForChar keeps one character's starting and final
 * state, with xp as the fraction of the current level from 0 to 1. FillBar fills a bar at one full
 * bar per 1.5 seconds: to 1 for each level gained, resetting to 0 and raising the level, then up
 * to final.xp. Once past the starting level, it fires the level-up particle, sound and bar
 * callback a single time per instance. XPAward bundles the per-character awards with pet,
 * mercenary, player level and collected resources.
 */
using UnityEngine;
using System.Collections;

public class XPAwardForChar
{
	public class State
	{
		public int level;	// the level of the char
		public float xp;	// xp relative to the next level

	    public State(){}
		public override string ToString()
		{
			return level + " (" + xp + ")";
		}
	}
	
	public string _id;		// the id of the char instance
	public State final;
	public State starting;
	public int totalAmount;
	private bool levelUp; 
	private Vector3 targetPosition; 
	private bool useLiteVersion; 
	public XPAwardForChar()
	{
		starting = new State();
		final = new State();
        
	}
	
	public bool HasEarnedXP
	{
		get
		{
			return starting.level != final.level || starting.xp != final.xp;
		}
	}
	public override string ToString()
	{
		return _id + " " + starting.ToString() + " -> (+" + totalAmount + ") -> " + final.ToString();
	}

	public void Setup(Vector3 pos, bool useLiteVersion = false)
	{
		targetPosition = pos;
		this.useLiteVersion = useLiteVersion; 
	}
	
	public IEnumerator FillBar(BarInterface bar)
	{
		float currentXp = starting.xp;
		int currentLevel = starting.level;
		
		while(currentLevel < final.level)
		{
			bar.UpdateTargetBar(1f);
			// Example: starting at level 2 with xp 0.4 and ending at level 3 with xp 0.5, the bar
			// fills from 0.4 to 1 at level 2 in 0.9 s, drops to 0 at level 3, then fills to 0.5 in
			// 0.75 s.
			while(currentXp < 1f)
			{
				currentXp += Time.deltaTime/1.5f;
				currentXp = Mathf.Min(currentXp,1f);
				bar.UpdateCurrentBar(currentXp, currentLevel);
				yield return null;
			}
			currentXp = 0;
			currentLevel++;
		}
		
		bar.UpdateTargetBar(final.xp);
		
		bar.UpdateCurrentBar(currentXp, currentLevel);
		
		do
		{
			currentXp += Time.deltaTime / 1.5f;
			currentXp = Mathf.Min(currentXp,final.xp);
			bar.UpdateCurrentBar(currentXp, currentLevel);
			if (levelUp == false && currentLevel > starting.level)
			{
				levelUp = true;
				LevelUpFx();
				LevelUpSfx();
				bar.LevelUp();
			}
			yield return null;
		}
		while(currentXp < final.xp );
	}
	
	public void LevelUpFx() 
	{ 
		GameObject particle;
		
		if (useLiteVersion)
		{
			
			particle = (GameObject)PrefabBank.Instance.particles.levelUpLite;
		}
		else
		{
			particle = (GameObject)PrefabBank.Instance.particles.levelUp;
		}
		
		GameObject instancedParticle = Object.Instantiate(particle) as GameObject;
		instancedParticle.transform.position = targetPosition;
	}
	private void LevelUpSfx()
	{
		SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.levelUpSFX);
	}
}


public class XPAward
{
	public string itemGoesToPlayer;
	
	public string petId;
	
	public XPAwardForChar awardForPet;
	
	public XPAwardForChar awardForMerc;
	
	public XPAwardForChar[] awardForChar;
	public SchemaPlayer.PlayerLevel playerLevel;
	public CurrencyAward collectedResources;
	
	public XPAward()
	{
		awardForChar = new XPAwardForChar[3];
		collectedResources = new CurrencyAward();
	}
}
