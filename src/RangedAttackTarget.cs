/*
 * Faces and attacks the valid target once it is within attackDistance on X and the character is
 * not acting.
 */
using UnityEngine;

public class RangedAttackTarget : ActionStep {
	/// <summary>
	/// Falls back to the CharController on the same object when none was assigned.
	/// </summary>
	void Start ()
	{
		if (controller == null)
			controller = gameObject.GetComponent<CharController> ();
	}

    public override void Act() {
        controller.StopAndLookToMyTarget();
        controller.Attack();
    }

    public override bool Think() {
        Targetable target = controller.mind.GetValidTarget();
        return target != null && !controller.IsActing && Distance.X(target, controller) <= controller.CurrentStats.attackDistance;
    }
}
