using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Necromancer skill: raises a summon from each corpse gathered in ressurects, at the corpse's
/// place, and removes the corpse so it cannot be raised twice.
/// </summary>
public class RessurectSkill : SummonSkill
{
	public List<GameObject> ressurects = new List<GameObject>();

	public override bool Use(Vector3 targetPos, Targetable target)
	{
		if (ressurects.Count == 0 || !base.Use())
		{
			return false;
		}
		StartCoroutine(RaiseCorpses(new List<GameObject>(ressurects)));
		return true;
	}

	private IEnumerator RaiseCorpses(List<GameObject> corpses)
	{
		yield return new WaitForSeconds(summonTime);
		if (owner.IsDead())
		{
			yield break;
		}
		currentSummons = (currentSummons == null) ? new List<CharController>() : currentSummons.FindAll(summon => !summon.IsDead());
		for (int i = 0; i < corpses.Count; i++)
		{
			Enemy corpse = (corpses[i] != null) ? corpses[i].GetComponent<Enemy>() : null;
			if (corpse == null || corpse.modelContainer.IsHidden)
			{
				continue;
			}
			CharController raised = CreateSummon(i % Summons.Length, corpse.transform.position);
			raised.transform.position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(corpse.X, 0.3f);
			corpse.modelContainer.HideModel();
			CreateVisualEffect(raised.transform.position + Vector3.back);
			currentSummons.Add(raised);
		}
	}
}
