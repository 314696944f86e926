/*
 * A PlayerController state whose constructor, enter, exit and update hooks all do nothing.
 */
using UnityEngine;

public class PlayerStateBlank : PlayerController.State
{
    public PlayerStateBlank()
    {

    }
    public override void OnEnterState()
    {
        
    }

    public override void OnExitState()
    {
        
    }

    public override void Update()
    {
        
    }
}
