/*
 * Follow step that refuses to follow while any friend within necroRadius on FatX is not a
 * DarknessNecromancer enemy; otherwise it defers to the base follow logic.
 */
using UnityEngine;

public class FollowTargetNecromancer : FollowTarget {

	public float necroRadius = 1f;

	public override bool Think () {
		if (controller.radar.HasFriends && FriendDifferentThanNecromancer ())
			return false;
		else
			return base.Think ();
	}

	bool FriendDifferentThanNecromancer () {
        foreach (var friend in controller.radar.FriendsMemory) {
			if (friend is Enemy) {
				var enemy = friend as Enemy;
				// Skips itself so the character never blocks its own following.
				if (enemy != controller && enemy.EnemyType != EnemyCharType.DarknessNecromancer && Distance.FatX (controller, enemy) < necroRadius) {
					return true;
				}
			}
			else if (Distance.FatX(controller, friend) < necroRadius) {
				return true;
			}
		}
		return false;
	}
}
