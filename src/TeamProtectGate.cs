/*
 * Active only in PVPCastle mode while the gate has life left. Think returns true when an enemy DPS
 * hero targets the gate, or when there is no enemy team and the team is more than 5 units from the
 * gate. In the targeted case, being within 1 unit sets _gateActiveProtection, which makes Act hold
 * position through StopForSeconds(5f, GateOk) instead of walking. The walking direction is fixed
 * on the first qualifying Think.
 */
using UnityEngine;

public class TeamProtectGate : TeamActionStep
{
    /// <summary>
    /// 0 until CheckGate first runs, then stays fixed as ±1.
    /// </summary>
    private int _gateDirection;
    private bool _gateActiveProtection;
    
    public TeamProtectGate(int priority)
        : base(priority, null)
    {
    }
    
    public override void Act()
    {
        if (!_gateActiveProtection)
        {
            _teamController.Walk(_gateDirection);
        }
        else
        {
            _teamController.StopForSeconds(5f, GateOk);
        }
    }

    private bool GateOk(AITeamController team)
    {
        // With no enemy team, or no enemy DPS hero targeting the gate, this returns true.
        if (_teamController.GetEnemyTeam() == null) return true;
        foreach (var hero in _teamController.GetEnemyTeam().GetAllDPS())
        {
            if (hero.mind.target == (LevelManager.GetInstance().modeController as IngameModePVPCastle).Gate)
            {
                return false;
            }
        }
        return true;
    }

    public override bool Think()
    {
        if (LevelManager.GetInstance().modeDescriptor.mode == IngameMode.PVPCastle && (LevelManager.GetInstance().modeController as IngameModePVPCastle).Gate.GetCurrentLife() > 0f)
        {
            CheckGate();
            var gateDistance = Distance.X(_teamController.X, (LevelManager.GetInstance().modeController as IngameModePVPCastle).Gate.X);
            if (_teamController.GetEnemyTeam() != null)
            {   // Enemy team still alive            
                // Reset on each Think with an enemy team present, so holding position lasts only
                // while a targeting DPS exists and the team is within 1 unit.
                _gateActiveProtection = false;
                foreach (var hero in _teamController.GetEnemyTeam().GetAllDPS())
                {
                    if (hero.mind.target == (LevelManager.GetInstance().modeController as IngameModePVPCastle).Gate)
                    {
                        if (gateDistance < 1.0f)
                        {
                            _gateActiveProtection = true;
                        }
                        // Returns true on the first DPS hero targeting the gate, whatever the
                        // distance. A team farther than 1 unit walks toward the gate instead.
                        return true;
                    }
                }
            }
            else if (_teamController.GetEnemyTeam() == null && gateDistance > 5f)
            {   // Enemy team already defeted
                return true;
            }
        }
        return false;
    }

    private void CheckGate()
    {
        if (_gateDirection == 0)
        {
            // Mathf.Sign returns 1 for zero, so equal positions give +1. For example, the gate at
            // 10 and the team at 4 give +1.
            _gateDirection = (int)Mathf.Sign((LevelManager.GetInstance().modeController as IngameModePVPCastle).Gate.X - _teamController.X);
        }
    }
}
