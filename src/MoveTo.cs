/*
 * Walks a Hero to posX after Init. Think always claims control. Act stops the hero within 0.1 of
 * the target and, if autoDestroy was set, removes this step through mind.DestroyBehaviour.
 */
using UnityEngine;

public class MoveTo : ActionStep
{
    float posX;

    float direction;

    bool isMoving;
    bool destroy;
    Hero hero;

    public void Init(float x, bool autoDestroy = false, float initialOffSet = 0)
    {
        posX = x;
        isMoving = true;
        destroy = autoDestroy;

        // controller must already be set and be a Hero before Init is called.
        hero = this.controller as Hero;
        Vector3 pos = hero.transform.position;
        pos.x += initialOffSet;
        // The hero is shifted by initialOffSet and placed 0.3 above the terrain height at its new
        // x, and direction is taken from that new x.
        pos.y = LevelManager.GetInstance().terrain.GetYAtX(pos.x) + 0.3f;
        hero.transform.position = pos;
        direction = Mathf.Sign(posX - hero.transform.position.x);
    }

    public override void Act()
    {
        if (isMoving)
        {
            // The direction is fixed at Init, so passing posX also stops the hero. For example,
            // with posX 5 the walk stops once x reaches 4.9.
            if (direction > 0 && hero.transform.position.x < posX - 0.1f)
            {
                hero.Walk(direction, 1, true, posX, false);
            }
            else if (direction < 0 && hero.transform.position.x > posX + 0.1f)
            {
                hero.Walk(direction, 1, true, posX, false);
            }
            else
            {
                isMoving = false;
                controller.motionController.StopMovement();
                if (destroy)
                {
                    controller.mind.DestroyBehaviour(this);
                }
            }
        }
    }

    public override bool Think()
    {
        return true;
    }
}
