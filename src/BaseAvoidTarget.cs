/*
 * Base action step that walks a character in the stored direction. avoidDistance serves as the
 * range for subclasses, and subclasses set direction, often through TryToWalkTowards. Act walks
 * that way whenever the controller is not already acting. Think here always returns false, so this
 * base step never claims control by itself.
 */
using UnityEngine;
using System.Collections;

public class BaseAvoidTarget : ActionStep
{
    public float avoidDistance;
    protected float direction;

    protected void Initialize()
    {
        avoidDistance += transform.position.z * controller.CurrentDirection;

    }

    protected virtual void Start()
    {
        if (controller == null)
        {
            controller = gameObject.GetComponent<CharController>();
        }
        // Shifts avoidDistance by 2% of the model's z position, signed by the facing direction;
        // for example, z 5 while facing -1 subtracts 0.1.
        avoidDistance += controller.model.transform.position.z * 0.02f * controller.CurrentDirection;
    }

    IEnumerator Disperse()
    {
        yield return new WaitForSeconds(0.2f);

        avoidDistance += transform.position.z * 0.3f * controller.CurrentDirection;
    }





    public virtual ActionStep Create(int priority, CharController controller, float avoidDistance)
    {

        this.avoidDistance = avoidDistance;

        return base.Create(priority, controller);
    }

    public override void Act()
    {
        if (!controller.IsActing)
        {
            controller.Walk(this.direction, false, false);
        }
    }

    public override bool Think()
    {
        return false;
    }

    protected bool TryToWalkTowards(float d)
    {
        // Unity's Mathf.Sign returns 1 for 0, so d of 0 is tried as a positive direction.
        direction = Mathf.Sign(d);

        if (CanMoveTowards(direction))
        {
            return true;
        }

        // When blocked, direction is cleared to 0 and the caller gets false.
        direction = 0;
        return false;
    }
}
