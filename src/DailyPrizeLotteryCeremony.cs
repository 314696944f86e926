/*
 * Runs the chest-prize ceremony: it spawns the lottery prefab at local z -10, loads the loot into
 * its card board and shows the cards. It then yields each frame until the board finishes, so a
 * caller yielding on Play waits for the whole lottery.
 */
using System;
using System.Collections;
using UnityEngine;
using Object=UnityEngine.Object;

public class DailyPrizeLotteryCeremony : DailyPrizeCeremony
{
	public DailyPrizeLotteryCeremony(DailyRewardPopup controller) 
		: base(controller)
	{}
	
	public override IEnumerator Play(LootBag loot)
	{
		GameObject cardboardObject = (GameObject) Object.Instantiate(_controller._lotteryPrefab);
		CardBoard cardboard = cardboardObject.GetComponent<CardBoard>();
		Hierarchy.LocalPositionZ(cardboard.transform, -10);
		cardboard.Init(loot, CardBoard.TreasureLootIcons, false, false);
		cardboard.ShowCards(false);
		
		while(!cardboard.IsFinished())
		{
			yield return null;
		}
	}
}
