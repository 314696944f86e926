/*
 * Each frame the summon skill is ready, picks one entry of spawnableEnemies uniformly at random
 * and summons it at this GameObject's position with a null second argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastlebossSummonerController : MonoBehaviour 
{
	public CastleBossSummonSkill summonSkill;
	public EnemyCharType[] spawnableEnemies;

	private void Start()
	{

	}

	private void Update()
	{
		if(summonSkill.IsReady)
		{
			List<EnemyCharType> l = new List<EnemyCharType>();
			// The integer upper bound is exclusive, so the index runs 0 to Length-1; an empty
			// array makes the next line throw.
			int random = UnityEngine.Random.Range(0,spawnableEnemies.Length);
			l.Add(spawnableEnemies[random]);
			summonSkill.SetSummonTypes(l);
			summonSkill.Use(gameObject.transform.position, null);
		}

	}
}
