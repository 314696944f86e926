/*
 * Picks the animation controller for a boss type; only CastleBoss is handled, and any other type
 * logs an error and returns null.
 */
using UnityEngine;

public static class BossAnimationFactory {
	
	public static CharAnimationController CreateAnimationForBoss(EnemyCharType bossType, CharController owner){
		switch (bossType) {
		case EnemyCharType.CastleBoss:
			return new BossAnimationController(owner);
		default:
			Debug.LogError("No animation controller for boss of type: "+bossType.ToString());
			break;
		}
		return null;
	}
}
