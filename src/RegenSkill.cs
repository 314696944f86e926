/*
 * Heals the owner by a share of its max life at a fixed interval while the component is enabled.
 * Start begins the loop once, and only for an owner in battle who is not a pacifist. The table
 * schema supplies the tick interval, and OnDisable ends the loop.
 */
using System.Collections;
using UnityEngine;

public class RegenSkill : PassiveSkill
{
    public float tickTime;
    public float lifePercentage;
    private HealInfos _healInfo;
    private bool _running = false;
    private Coroutine _healRoutine;

    #region Public Properties

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get { return PassiveSkillUpdatePolitics.None; }
    }

    #endregion

    #region Public Methods
    
    public override void Start()
    {
        // _running blocks a second loop when Start is called again.
        if (_running)
            return;
        
        skillType = SkillType.Regen;
        _healInfo = new HealInfos();
        
        if (owner.IsInBattle && (!owner.IsPacifist))
        {
            _running = true;
            _healRoutine = StartCoroutine(Heal());
        }
    }

    IEnumerator Heal()
    {
        while (_running)
        {
            // The first heal comes one tickTime after the loop starts.
            yield return new WaitForSeconds(tickTime);
            // Max life is read on every tick, so stat changes apply at once. For example, 1000 max
            // life at 0.02 heals 20 per tick.
            _healInfo.baseHeal = owner.status.currentStats.maxLife * lifePercentage;
            DamageManager.Instance.TakeDirectHeal(owner, _healInfo);
        }
    }

    /// <summary>
    /// Heals come only from the loop, so Use and ResolveSkill never report a trigger.
    /// </summary>
    public override bool Use()
    {
        return false;
    }

    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        return false;
    }

    public override void CreateUsingSchema(object schema)
    {
        // Only tickTime comes from the table; lifePercentage keeps its inspector value.
        if (schema != null)
        {
            PSSchemaRegenSkill regenSchema = schema as PSSchemaRegenSkill;
            tickTime = regenSchema.ticktime;
        }
        else
        {
            Debug.LogWarning("Regen missing from table.");
        }
    }
    
    #endregion

    /// <summary>
    /// Clearing the flag and stopping the routine ends the loop at once; a later Start can begin it again.
    /// </summary>
    void OnDisable()
    {
        _running = false;
        if (_healRoutine != null)
        {
            StopCoroutine(_healRoutine);
            _healRoutine = null;
        }
    }
}

[System.Serializable]
public class PSSchemaRegenSkill
{
    public float ticktime;
}
