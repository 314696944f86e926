/*
 * Runs one use of a pull skill as a coroutine. After the cast wait, a point-end object travels
 * from its start toward the target, limited by range and by walls, then reverses and drags the
 * caught characters back along its path. ComeOverHere drives the frame loop: UpdatePointEnd, then
 * either the outbound check or the pulling step, then UpdateT, which ties the "specialmid"
 * animation clock to pull progress and ends the loop. The helpers share initPos, finalPos,
 * distance, tPull and pull, so CalculateMovementParameters must run before the rotation, reset and
 * first-hit setup. After the loop, each pulled character that is still alive is slowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PullSkillUse
{
    /// <summary>
    /// Seconds of stun added on top of the elapsed pull time; see AddCharacterToPulledList.
    /// </summary>
    const float defaultStunnedTimeIncrease = 2.1f;

    PullSkill skill;
    Vector3 targetPos;
    Targetable target;

    System.Action _playHitSFX;
    System.Action _playEndSFX;

    GameObject pointEnd;
    Vector3 initPos, finalPos, dir; 
    /// <summary>
    /// Vector3.zero means no nearby obstacle was hit; InitPulledChars sets it only when the short
    /// owner raycast hits a root not tagged "Player".
    /// </summary>
    Vector3 terrainHitPosition = Vector3.zero;
    /// <summary>
    /// Characters caught so far; each is stunned when added, moved on each pulling frame and slowed
    /// at the end.
    /// </summary>
    List<CharController> charPulled;
    public PullSkillUse(
        PullSkill skill,
        Vector3 targetPos, 
        Targetable target, 
        System.Action playHitSFX, System.Action playEndSFX
    )
    {
        this.skill = skill;
        this.targetPos = targetPos;
        this.target = target;

        _playHitSFX = playHitSFX;
        _playEndSFX = playEndSFX;

        charPulled = new List<CharController>();
    }
    /// <summary>
    /// Used as a duration, not a length: it is the path length times 0.2, and tPull / distance is
    /// the lerp fraction. Example: a 5-unit path takes 1 second each way.
    /// </summary>
    float distance;

    #region Control variables
    float tPull = 0;
    float t = 0;
    bool pull = false;
    #endregion

    #region Animação
    AnimationState midAnimationState;
    float midAnimationTime;
    #endregion

    public IEnumerator ComeOverHere()
    {
        // SpecialCast returns how long to wait, given the owner's cast speed, before the point end
        // is sent.
        float timeToWait = skill.animationController.SpecialCast(skill.owner.CastSpeed);
        yield return new WaitForSeconds(timeToWait);
        midAnimationTime = skill.animationController.SpecialSending();
        pointEnd = skill.EnablePointEndMode();
        // Must run after pointEnd exists, because initPos is read from its position, and before
        // the steps that read dir.
        CalculateMovementParameters();
        midAnimationState = skill.animationController.myAnimation["specialmid"];

        InitPointEndRotation();
        InitControlVariables();
        InitPulledChars();

        while (t < midAnimationTime)
        {
            // Pulled characters are snapped to the position from before this frame's move.
            var lastPosition = UpdatePointEnd();
            if (!pull)
            {
                UpdateNotPulling();
            }
            else
            {
                var shouldBreak = UpdatePulling(lastPosition);
                if (shouldBreak)
                    break;
            }

            UpdateT();
            yield return null;
        }

        yield return skill.StartCoroutine(ExecuteSpecialEnd());
    }

    void InitControlVariables()
    {
        terrainHitPosition = Vector3.zero;
        t = 0; tPull = 0;
        pull = false;
    }
    void InitPulledChars()
    {
        // Raycast to check targetPos
        Ray ray = new Ray(skill.owner.transform.position, dir);
        RaycastHit hit;
        // This Raycast overload takes 1 as maxDistance, so only an obstacle within one unit of the
        // owner along dir counts; such a hit cancels the target and marks where the point end
        // turns back.
        if (Physics.Raycast(ray, out hit, 1) && Hierarchy.GetRoot(hit.collider.transform).tag != "Player")
        {
            terrainHitPosition = hit.point;
            target = null;
        }

        // Verificando primeiro alvo atingido
        if (target != null)
        {
            // The first target is added at tPull 0, so it gets exactly the base 2.1 seconds of
            // stun.
            AddCharacterToPulledList(target.GetComponent<CharController>());
        }
    }
    Vector3 UpdatePointEnd()
    {
        if (target != null && !pull)
        {
            // While going out, the end follows the target's current center with z set to 0, and
            // the travel time is recomputed from it.
            finalPos = new Vector3(target.GetModelCenter().x, target.GetModelCenter().y);
            distance = (finalPos - initPos).magnitude * 0.2f; // Just a magic number for more fun with bosses
        }

        tPull += Time.deltaTime;

        Vector3 lastPosition = pointEnd.transform.position;
        // Vector3.Lerp clamps its fraction, so once tPull passes distance the point end stays at
        // finalPos.
        pointEnd.transform.position = Vector3.Lerp(initPos, finalPos, tPull / distance);

        return lastPosition;
    }

    #region Not Pull
    void UpdateNotPulling()
    {
        // Turns back when the travel time has run out, or when an obstacle was hit and the point
        // end is within 0.05 on x of the hit.
        if (tPull >= distance || (terrainHitPosition != Vector3.zero && Distance.X(pointEnd.transform.position.x, terrainHitPosition.x) < 0.05f))
        {
            SwitchToPullingMode();
        }
    }     
    void SwitchToPullingMode()
    {
        // Swaps the ends so the same Lerp carries the point end from where it stopped back to the
        // original start.
        finalPos = initPos;
        initPos = pointEnd.transform.position;
        tPull = 0;
        pull = true;

        var direction = (int)Mathf.Sign(finalPos.x - initPos.x);
        VisualEffect vfx = VisualEffectsUtil.CreateVFXOnPosition(
            PrefabBank.Instance.particles.pikemanPullSuck, 
            Vector3.Lerp(initPos, finalPos, 0.5f), 0.5f, 10, direction
        );
        // 57.2957795 converts radians to degrees; adding 180 turns the effect back toward the
        // owner.
        float angle = 57.2957795f * Mathf.Atan2(dir.normalized.y, dir.normalized.x);
        vfx.transform.rotation = Quaternion.Euler(0, 0, angle + 180);
    }
    #endregion

    #region Pull
    bool UpdatePulling(Vector3 lastPosition)
    {
        if (target == null && charPulled.Count < skill.EnemiesTotal)
        {
            TryToPullMoreTargets();
        }

        MoveEnemiesBeingPulled(lastPosition);
        // Returns false on every path, so the loop ends only through UpdateT.
        return false;
    }
    void UpdateT()
    {
        float value = midAnimationTime * 0.5f;
        // For the first half of midAnimationTime, t advances with frame time. After that, while
        // pulling, t maps pull progress onto the second half: with midAnimationTime 1.0, distance
        // 0.8 and tPull 0.4, t = 0.5 + 0.5 * 0.5 = 0.75. t reaches 1.0 when the pull completes,
        // which ends the loop. While the point end is still going out, t holds.
        if (t > value)
        {
            // Só faz sentido quando já estiver puxando. Do contrário a
            // animação fica de frente. Como o while se encerra de forma antecipada
            // é preciso garantir que essa mudança seja realizada fora dele.
            //
            // A condição do if foi usada aumentando o valor do tempo da
            // animação, para a animação ficar mais lenta. Dessa forma,
            // o tempo ficou de: x, final da animação, tempo atual = x.5,
            // comprimento da animação = 1.0
            if (pull)
                t = value + value * (tPull / distance);
            
            midAnimationState.time = t;
        }
        else
        {
            t += Time.deltaTime;
        }
    }
    #endregion


    void CalculateMovementParameters()
    {
        initPos = pointEnd.transform.position;
        finalPos = target != null ? target.GetModelCenter() : targetPos;
        Vector3 dirToTarget = finalPos - initPos;
    
        // Calculando local de finalPos
        finalPos = (dirToTarget.magnitude > skill.maxDistance) ? (initPos + dirToTarget.normalized * skill.maxDistance) : finalPos;

        //Obtendo colisão com parede
        RaycastHit hit;
        // A hit on layer mask 1 along the path moves the end to the hit point.
        finalPos = Physics.Raycast(initPos, dirToTarget.normalized, out hit, dirToTarget.magnitude, 1) ? hit.point : finalPos;

        // Calculando rotação
        dir = finalPos - initPos;
        distance = dir.magnitude * 0.2f; // Just a magic number for more fun with bosses
    }
    void InitPointEndRotation()
    {
        float angle = 57.2957795f * Mathf.Atan2(dir.normalized.y, dir.normalized.x);
        pointEnd.transform.rotation = Quaternion.Euler(0, 0, angle);
    }
    IEnumerator ExecuteSpecialEnd()
    {
        skill.DisablePointEndMode(pointEnd);

        // With no one caught, the ending only hides the point end.
        if (charPulled == null || charPulled.Count == 0)
            yield break;

        yield return null;

        // Disparar o efeito de ambos em todos os inimigos
        UseSpecialEndOnAllCharsPulled();
    }

    void UseSpecialEndOnAllCharsPulled()
    {
        foreach (var enemy in charPulled)            
            UseSpecialEndOnCharPulled(enemy);
    }

    void UseSpecialEndOnCharPulled(CharController enemy)
    {        
        AddSlowBuffToEnemy(enemy);
    }    

    void ThrowEnemyAway(CharController enemy)
    {
        var x = (skill.owner.CurrentDirection) * 0.04f;
        var y = 0.13f;
        var targetHeightForce = 0.4f;
        var waitingTime = 0.4f;
        enemy.Throw(x, y, targetHeightForce, waitingTime);
    }

    void AddSlowBuffToEnemy(CharController enemy)
    {
        // Verifica se o inimigo ainda está vivo antes de executar o efeito
        if (enemy.IsDead())
            return;

        // Subtracts a share of current walk speed: walkSpeed 4 and slowEffect 0.25 give -1 for
        // slowDuration.
        var buff = new Buff(skill.slowDuration, EffectType.MoveSpeed, -enemy.status.currentStats.walkSpeed * skill.slowEffect);
        enemy.AddBuffToMyself(buff);
        enemy.StatusFeedbackController.Add(SkillType.Slow, skill.slowDuration);

        _playEndSFX?.Invoke();
    }

    void DealDamageToEnemy(CharController enemy)
    {
        var damage = skill.owner.status.currentStats.damage.GetTotalRange().Random;
        damage *= skill.DamageMultiplier;
        DamageManager.Instance.TakeDamage(enemy, damage);

        VisualEffectsUtil.CreateVFXOnPosition(
            PrefabBank.Instance.GetImpactParticleEffectByStyle(WeaponParticleEffectStyle.Magic5), 
            enemy.GetModelCenter() + Vector3.back, 
            5f, 2f
        );
    }

    #region Multiple targets
    void TryToPullMoreTargets()
    {
        Ray ray = new Ray(pointEnd.transform.position, Vector3.right);
        // A short sphere cast, with radius and length 0.2, to the right of the point end, on the
        // owner's enemy layer only.
        var hits = Physics.SphereCastAll(ray, 0.2f, 0.2f, 1 << (int)skill.owner.EnemyLayer);
        foreach (var hit in hits)
        {
            CharController c = hit.collider.GetComponent<CharController>();
            if (!charPulled.Contains(c))            
                AddCharacterToPulledList(c);
            
            if (charPulled.Count >= skill.EnemiesTotal)
                break;     
        }        
    }
    #endregion

    void AddCharacterToPulledList(CharController charToPull)
    {
        charPulled.Add(charToPull);
        // For a nonzero distance this equals tPull + 2.1: a character caught 0.6 seconds into the
        // pull is stunned for 2.7 seconds.
        float addFromVFX = ((distance * (tPull / distance)) + defaultStunnedTimeIncrease);
        charToPull.Stun(addFromVFX);
        _playHitSFX?.Invoke();
    }

    #region Mover inimigos alvo
    void MoveEnemiesBeingPulled(Vector3 lastPosition)
    {
        // Each character goes to the point end's previous x at the terrain height there and keeps
        // its own z.
        foreach (var enemy in this.charPulled)
            enemy.gameObject.transform.position = new Vector3(
                lastPosition.x, 
                LevelManager
                    .GetInstance()
                    .terrain.GetYAtX(lastPosition.x), 
                enemy.gameObject.transform.position.z
            );
    }
    #endregion
}
