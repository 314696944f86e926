/*
 * Enemy sets up a hostile character: it chooses a main attack skill by enemy type, builds boss
 * animation and a boss controller for some bosses, and on death sinks the model and then destroys
 * the object. While the level is in its intro state, ForceUpdate steps enemies that are far from
 * the camera by hand for a short time. GetEnemyStage is a static lookup from enemy type to the
 * stage it belongs to.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Script que controla o comportamento do Inimigo do jogo.
/// </summary>
public class Enemy : CharController 
{	
    /// <summary>
    /// Backs the EnemyType property, which drives the skill choice, the boss animation branch and
    /// the stage lookup.
    /// </summary>
    public EnemyCharType enemyType;
    public bool isBoss;
    /// <summary>
    /// If true and this enemy dies, the drop collectible script will be started.
    /// </summary>
    [System.NonSerialized]
    public bool hasLoot = true;
	
public override EnemyCharType EnemyType
    {
        get {return enemyType;}
    }
	
    
    /// <summary>
    /// Called at the end of Setup().  Adds action objects to the character and assigns values.
    /// </summary>
    protected override void InitializeActions()
    {
        // Layer and tag are set on every InitializeActions call, before any skill is added; the
        // tag string is the enum member's name.
        gameObject.layer = 10;
        gameObject.tag = LayerTag.Tag.Danger.ToString();
        radar = new Radar(this, 0.3f);
        
		// A skill is only added when no BasicAttackSkill component is present, so one already on
		// the object is kept. Types in none of the three groups below get a melee skill.
		if(gameObject.GetComponent<BasicAttackSkill>() == null)
		{
            if(EnemyType == EnemyCharType.ForestHealer || EnemyType == EnemyCharType.IceLandHealer || EnemyType == EnemyCharType.CastleHealer || EnemyType == EnemyCharType.MountainHealer)
            {
                motionController.AssignMainAttack(gameObject.AddComponent<HealTargetSkill>());
            }
            else if(EnemyType == EnemyCharType.DarknessNecromancer || EnemyType == EnemyCharType.MountainSummoner || EnemyType == EnemyCharType.IceLandSummoner || EnemyType == EnemyCharType.DarknessSummoner || EnemyType == EnemyCharType.DarknessNecromancer || EnemyType == EnemyCharType.DarknessDrainLife)
            {
                // The summoner and drain-life group shares one drain-life skill.
                motionController.AssignMainAttack(gameObject.AddComponent<DrainLifeAttackSkill>());
            }
            else if(EnemyType == EnemyCharType.ForestArcher || EnemyType == EnemyCharType.ForestCannon || EnemyType == EnemyCharType.IceLandRanged)
            {
                motionController.AssignMainAttack(gameObject.AddComponent<RangedAttackSkill>());
            }
            else
            {
                // Fallback branch, reached for example by CastleMelee or any boss type.
                motionController.AssignMainAttack(gameObject.AddComponent<MeleeAttackSkill>());
            }
		}
    }

    protected override void InitializeAnimation()
    {
        // For DarknessBoss, ForestBoss and IceLandBoss neither the boss branch nor
        // base.InitializeAnimation runs here.
        if(isBoss)
        {
            if(enemyType != EnemyCharType.DarknessBoss && enemyType != EnemyCharType.ForestBoss && enemyType != EnemyCharType.IceLandBoss)
            {
                animationController = BossAnimationFactory.CreateAnimationForBoss(EnemyType, this);
                // The cast uses `as`, so if the factory returns some other controller type,
                // BossController receives null.
                bossController = new BossController(animationController as BossAnimationController, this);

            }
        }
        else
        {
            base.InitializeAnimation();
        }

        // Only during the INTRO state; ForceUpdate runs for at most 0.5 seconds of updating.
        if(LevelManager.GetInstance() != null && LevelManager.GetInstance().state == IngameState.INTRO) StartCoroutine( ForceUpdate(0.5f));
    }

    protected override void HandleDeath()
    {
        // Death runs as a coroutine, so the object lives on while the sinking and the delay play
        // out.
        StartCoroutine(DeathCoroutine());
    }
	
	/// <summary>
    /// Made in IEnumerator mode to wait for the animation to broadcast the death event and show the effects.
	/// The vertical offset is given aleatory to create a effect where some enemies are less below then others. That way,
	/// we hide the less "dead" ones behind others, hiding the fact they didn't go down at the same Z Level.
    /// </summary>
    IEnumerator DeathCoroutine()
    {
		var initialZ = modelContainer.VirtualZ;
		// Each enemy sinks to a random depth between 0.8 and 1.0, reached over 0.2 seconds.
		var finalZ = 0.8f + Random.value * 0.2f;
		var t = 0f;
		while (t < 0.2f) {
			yield return null;
			t += Time.deltaTime;
			// On the last step t/0.2 can pass 1, for example 0.21/0.2 = 1.05, but Mathf.Lerp
			// clamps it, so the value stops at finalZ.
			modelContainer.SetVirtualZ(Mathf.Lerp(initialZ, finalZ, t/0.2f));
		}
		
		// A DarknessSummon waits out its death clip and then spawns a visual effect at its model
		// position. Every other type waits a fixed 5 seconds.
		if(EnemyType == EnemyCharType.DarknessSummon){
	    	yield return new WaitForSeconds(animationController.death.length);
			VisualEffectsUtil.CreateVFXOnPosition(PrefabBank.Instance.particles.summonerSummonTarget, GetModelPosition(), 3f, 1);
		}else{
        	yield return new WaitForSeconds(5f);
		}	
        Disappear();
	}
	
    /// <summary>
    /// Disappear this instance. Just kills the GameObject.
    /// </summary>
    void Disappear()
    {
        // The model container is notified before Destroy is called.
        modelContainer.NotifyWillBeDestroyed();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Waits one frame, then calls TestUpdate once per frame while the enemy stays far away. It
    /// stops at the first frame the condition fails, and time only counts on frames where it
    /// updates.
    /// </summary>
    IEnumerator ForceUpdate(float seconds)
    {
        float t = 0f;
        yield return null;
        while (t < seconds)
        {
            LevelManager lm = LevelManager.GetInstance();
            bool farFromTeam = Distance.X(lm.camController.X, X) > 4f;
            bool isEscort = lm.modeDescriptor.mode == IngameMode.Escort;
            // Far means more than 4 units on X from the camera. In Escort mode the enemy must also
            // be more than 3 units from the escort. Example: camera at 0, enemy at 5 and escort at
            // 3 gives 5 > 4 but 2 ≤ 3, so updating stops. The Escort cast is only evaluated when
            // isEscort is true.
            if ((!isEscort && farFromTeam) || (isEscort && farFromTeam && Distance.X((lm.modeController as IngameModeEscort).EscortX, X) > 3f))
            {
                t += Time.deltaTime;
                TestUpdate();
                yield return null;
            }
            else
                yield break;
        }
    }

    public static Stage GetEnemyStage(EnemyCharType type)
    {
        switch(type)
        {
            case EnemyCharType.CastleMelee:
            case EnemyCharType.CastleShortRanged:
            case EnemyCharType.CastleMounted:
            case EnemyCharType.CastleHealer:
            case EnemyCharType.CastleBoss:
                return Stage.Castle;
            
            case EnemyCharType.ForestSuicide:
            case EnemyCharType.ForestArcher:
            case EnemyCharType.ForestCannon:
            case EnemyCharType.ForestShortRanged:
            case EnemyCharType.ForestHealer:
            case EnemyCharType.ForestBoss:
                return Stage.Forest;
            
            case EnemyCharType.MountainMelee:
            case EnemyCharType.MountainMounted:
            case EnemyCharType.MountainHealer:
            case EnemyCharType.MountainSummoner:
            case EnemyCharType.MountainSummon:
            case EnemyCharType.MountainBoss:
                return Stage.Mountain;
            
            case EnemyCharType.IceLandShortRanged:
            case EnemyCharType.IceLandRanged:
            case EnemyCharType.IceLandSummoner:
            case EnemyCharType.IceLandSummon:
            case EnemyCharType.IceLandHealer:
            case EnemyCharType.IceLandBoss:
                return Stage.IceLand;

            case EnemyCharType.DarknessNecromancer:
            case EnemyCharType.DarknessSkeleton:
            case EnemyCharType.DarknessMounted:
            case EnemyCharType.DarknessShortRanged:
            case EnemyCharType.DarknessSummoner:
            case EnemyCharType.DarknessSummon:
            case EnemyCharType.DarknessDrainLife:
            case EnemyCharType.DarknessBoss:
                return Stage.Darkness;
                                
            default:
                // Any type not listed, bosses of other stages included, maps to Stage.Invalid.
                return Stage.Invalid;
        }
    }
}
