/*
 * Gives a tower archer Wait at 1, a ranged attack at 2 and closest-target selection at 3, tried
 * from 3 down.
 */
using UnityEngine;

public class TowerArcherBehaviour : BehaviourList 
{
	public void CreateBehaves()
	{
		Initialize();
		CharController c = GetComponent<CharController>();

		behaviours.Add(gameObject.AddComponent<RangedAttackTarget>().Create(2, c));
		behaviours.Add(gameObject.AddComponent<SelectTarget>().Create(3, c, SelectionCriteria.Closest, false));

		SortBehaves();
	}
}
