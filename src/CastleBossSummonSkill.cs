/*
 * A summon skill used by the castle boss's spawners. SetSummonTypes fills Summons with enemy
 * prefabs looked up by type. UseSummon clamps the spot within the level's character bounds and
 * waits summonTime; for a hero owner it waits until the special animation reaches that fraction.
 * It then prunes dead summons and creates each new one after a short effect and a 0.1-second
 * delay.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class CastleBossSummonSkill : SummonSkill
{
    public GameObject SummonAnimationPrefab;
    GameObject animObject;

    public void SetSummonTypes(List<EnemyCharType> typesList)
    {
        int count = typesList.Count;

        Summons = new GameObject[count];

        for (int i = 0; i < count; i++)
        {
            Summons[i] = PrefabBank.Instance.GetEnemyPrefab(typesList[i]);
        }
    }

    protected override IEnumerator UseSummon(Vector3 targetPos)
    {

        targetPos = new Vector3(Mathf.Clamp(targetPos.x, LevelManager.GetInstance().modeController.MinCharacterX, LevelManager.GetInstance().modeController.MaxCharacterX), targetPos.y, targetPos.z);
	
		if(owner is Hero)
		{
			yield return null;
			while(owner.animationController.myAnimation["special"].normalizedTime < summonTime && 
				owner.animationController.myAnimation["special"].enabled)
			{
				yield return null;
			}
		}else				
        	yield return new WaitForSeconds(this.summonTime);

        if (owner.IsDead())
            yield break;

        // When randomCountToSummon is positive and prefabs exist, it sets the count; otherwise
        // there is one summon per prefab.
        int count = (randomCountToSummon > 0 && Summons.Length > 0) ? randomCountToSummon : Summons.Length;

        if (currentSummons != null)
        {
            IEnumerable<CharController> aliveSummons = 
                currentSummons.Where(summon => !summon.IsDead());

            currentSummons = aliveSummons.ToList();
            }
        else
        {
            currentSummons = new List<CharController>();
        }

        for (int i = 0; i < count; i++)
        {
            // The offsets add up, so each summon can drift up to 1 unit further than the previous
            // one.
            targetPos.x += UnityEngine.Random.Range(-1f, 1f);
            CreateVisualEffect(targetPos);

            yield return new WaitForSeconds(0.1f);
            CharController currentSummon = CreateSummon(i, targetPos);

            currentSummons.Add(currentSummon);
        }
    }

    protected override void CreateVisualEffect(Vector3 targetPosition)
    {
        // Only one effect object exists at a time; the previous one is destroyed before the next
        // appears.
        if (animObject != null)
            Destroy(animObject);

        animObject = Instantiate(this.SummonAnimationPrefab) as GameObject;

        animObject.transform.position = targetPosition;
    }
}
