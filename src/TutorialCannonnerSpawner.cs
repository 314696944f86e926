/*
 * Spawns the tutorial cannoneer hero one unit above this object's position. Init reads the damage
 * from the tutorial battle descriptor and builds a level 1 archer whose stats are overridden to a
 * fixed range, no walking and a single neutral damage range. It then instantiates the hero,
 * initialises it and makes it untouchable. Start waits until the level is running and rebuilds
 * _charInformation with the same values, while the hero keeps the earlier object it was given.
 */
using System.Collections;
using UnityEngine;

public class TutorialCannonnerSpawner : MonoBehaviour 
{
	public Hero cannonnerPrefab;

	private CharInformation _charInformation;
	public Hero _cannonner;
	private float _cannonnerDamage;
	
	public void Init(IngameModeTutorialBattleDescriptor descriptor)
	{
		_cannonnerDamage = descriptor.cannonnerDamage;
		
		// Runs before Start, so the character information is built here from the descriptor's damage
		// before the hero is initialised.
		_charInformation = GetCannonnerInformation();
		_cannonner = CreateCannonnerAtPosition(transform.position);
    }
	
	private CharInformation GetCannonnerInformation()
	{
		CharInformation charInformation = new CharInformation();
		charInformation.charType = CharType.Archer;
		charInformation.level = 1;
		charInformation.skill = SkillId.Invalid;
		charInformation.inventory = new Inventory();
		charInformation.lifePercentage = 1.0f;
		charInformation.dead = false;
		
		charInformation.baseStats = LevelProgressionPlayer.GetCharStats(charInformation.charType, charInformation.level).statSet;
		
		charInformation.baseStats.vision = 4f;
		charInformation.baseStats.attackDistance = 4f;
		charInformation.baseStats.walkSpeed = 0f;
		charInformation.baseStats.damage = new DamageSet();
		
		// Min and max are both _cannonnerDamage, for example 30 to 30, so the range has no spread.
		charInformation.baseStats.damage.ranges = new DamageRange[]{new DamageRange(DamageElement.Neutral, _cannonnerDamage,_cannonnerDamage)};
		
		return charInformation;
	}
	
	private IEnumerator Start()
	{
		while ( LevelManager.GetInstance().state != IngameState.RUNNING ) {
			yield return null;
		}
		
		_charInformation = GetCannonnerInformation();
	}

    private Hero CreateCannonnerAtPosition(Vector3 pos)
    {
        Hero c = Instantiate(cannonnerPrefab, transform.position + Vector3.up * 1, Quaternion.identity) as Hero;
		c.InitHero (_charInformation);
		c.SetUntouchable();
        return c;
    }
}
