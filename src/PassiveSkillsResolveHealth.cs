/*
 * Two passive skills tied to the owner's heals and kills. GroupHealSkill runs in the pre heal-done
 * phase and may spread a delayed heal to each hurt friend in the target's radar memory.
 * KillBonusDamageSkill counts kills through a listener on its owner and, once a threshold is met,
 * multiplies damage dealt. The threshold comes from a schema and is seeded from the equipped
 * item's id.
 */
using UnityEngine;
using System.Collections;

public class GroupHealSkill : PassiveSkill
{
    HealInfos _healInfos;
    System.Action<Targetable> _visualEffectsCallback;

    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get { return PassiveSkillUpdatePolitics.PreHealDone; }
    }

    public override void Start()
    {
        base.Start();
        this.skillType = SkillType.GroupHealing;
        _healInfos = null;
        // Needs a HealTargetSkill on the same GameObject; its visual effect is reused for each
        // group heal that lands.
        HealTargetSkill healTarget = this.gameObject.GetComponent<HealTargetSkill>();
        _visualEffectsCallback = new System.Action<Targetable>(healTarget.CreateVisualEffects);
    }
    
    public override bool Use()
    {
        // The proc check runs before base.Use, so base.Use is only reached on a successful proc.
        return proc.Get(this.procChance) && base.Use();
    }
    
    public override bool ResolveSkill(CharController target, ref HealInfos healInfos) 
    {
        if(Use())
        {
            // A copy of the original heal, whose base heal is replaced by a fresh damage roll of
            // the owner; the original heal keeps its own.
            _healInfos = healInfos.Copy();
            _healInfos.baseHeal = _owner.CurrentStats.damage.RollDamage();
			HealTargetFriends(target);
            return true;
        }
        return false;
    }
	
	void HealTargetFriends(CharController target)
	{
		if(target != null && target.radar != null && target.radar.FriendsCount > 0)
		{
			foreach(CharController character in target.radar.FriendsMemory)
			{
				if(character != this._owner && character.GetLifePercentage() < 1f)
				{
					// Every pending coroutine reads the shared _healInfos when it wakes, so a new
					// resolve within the half-second delay changes the heal it applies.
					StartCoroutine(HealCoroutine(character));
				}
			}
		}
	}
	
	IEnumerator HealCoroutine(CharController target)
	{
        const float maxTime = 0.5f;
        yield return new WaitForSeconds(maxTime);
        if(DamageManager.Instance.TakeDirectHeal(target, _healInfos))
        {
            _visualEffectsCallback(target);
        }        
    }
}

public class KillBonusDamageSkill : PassiveSkill, ICharControllerListener
{
    public override PassiveSkillUpdatePolitics UpdatePolitics
    {
        get { return PassiveSkillUpdatePolitics.PreDamageDone; }
    }

    int _killCount;
    int MAX_KILL_COUNT;

    public override void Start()
    {
        this.skillType = SkillType.KillBonusDamage;
        _killCount = 0;

        if(this.owner.IsInBattle && this.owner.IsPacifist == false)
        {
            owner.RegisterCharControllerListener(this);
        }
    }

    public override bool Use()
    {
        // The bonus stays off until kills reach the threshold and stays on after that. If no
        // schema set MAX_KILL_COUNT, it is 0 and the bonus is on from the start.
        if(_killCount < MAX_KILL_COUNT) return false;
        return base.Use();
    }
    
    public override bool ResolveSkill(CharController target, ref DamageInfos damage)
    {
        if(Use())
        {
            damage.finalDamageMultiplier *= 1+this.DamageMultiplier;
            return true;
        }
        return false;
    }
    
    public override void CreateUsingSchema (object schema)
    {
		if(schema != null)
		{
	        PSSchemaKillBonusDamageSkill killSchema = schema as PSSchemaKillBonusDamageSkill;
	        // The Weapon id is preferred over the Sidearm id; with neither equipped, the minimum
	        // count applies.
	        if(owner.inventory.Weapon != null)
	             MAX_KILL_COUNT = killSchema.QuantityFromItemId(owner.inventory.Weapon._id);
	        else if(owner.inventory.Sidearm != null)
	            MAX_KILL_COUNT = killSchema.QuantityFromItemId(owner.inventory.Sidearm._id);
	        else
	            MAX_KILL_COUNT = killSchema.quantitymin;
		}
		else
		{
			Debug.LogWarning("KillBonusDamage missing from table.");
		}
    }

    void OnDisable()
    {
        if(owner != null && this.owner.IsInBattle && this.owner.IsPacifist == false)
        {
            owner.UnRegisterCharControllerListener(this);
        }
    }

    public void NotifyKill(CharController charKilled)
    {
        _killCount++;
    }

    public void NotifyDeath(CharController charDead)
    {
    }
}

[System.Serializable]
public class PSSchemaKillBonusDamageSkill
{
    public int quantitymin;
    public int quantitymax;
    
    public int QuantityFromItemId(string itemId)
    {
        int qtt = 0;
        // Seeding Unity's shared generator from the id's ASCII sum fixes the count per item. For
        // example, min 2 and max 4 always give the same value in 2..4 for one id. It also resets
        // the sequence that other Random callers see.
        UnityEngine.Random.seed = StringUtil.GetASCIISum(itemId);
        qtt = UnityEngine.Random.Range(quantitymin, quantitymax + 1);
        return qtt;
    }
}
