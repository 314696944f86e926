/*
 * Summons characters for a skill owner. Use checks the alive-summon cap and the base skill, then
 * starts UseSummon. UseSummon waits for the cast point, drops dead entries from currentSummons and
 * creates each new summon, with its effects, through CreateSummon. CreateSummon picks the prefab,
 * spawn position, stats and virtual depth, then links the summon to the level and to its owner.
 * IsReady and Use apply the same cap check, and Update holds a summoner hero's cooldown full while
 * any summon lives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SummonSkill : PlayerSkill
{
    public int maxAliveSummons = 1;
    public float summonTime = 1f;

    /// <summary>
    /// Fraction of the owner's level that is used when summonLevel is 0.
    /// </summary>
    public float percentLevelBasedOnSummoner = 1f;

    public GameObject[] Summons;
    /// <summary>
    /// When above zero, this many summons are made from random prefabs; otherwise one of each entry
    /// in Summons is made.
    /// </summary>
    public int randomCountToSummon;
    public List<CharController> currentSummons;

    public int summonLevel;

    public VisualEffect summonEffect;

    public float xDistanceToSummon;

    public void Start()
    {
        if (owner.IsInBattle && !owner.IsPacifist)
        {
            ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.particles.summonerSummonTarget.gameObject, 10);
            ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.particles.summonerSummonWeapon.gameObject, 10);
        }

        effectOnTarget = SkillEffectOnTarget.Benefical;

        if (cooldown < summonTime)
            Debug.LogError("Summon time should be smaller than the cooldown");
    }

    public override bool IsReady
    {
        get
        {
            // Only living summons count against the cap; a null list means nothing has been
            // summoned yet.
            return base.IsReady && (currentSummons == null || currentSummons.Count(summon => !summon.IsDead()) < maxAliveSummons);
        }
    }

    public override bool Use(Vector3 targetPos, Targetable target)
    {
        if ((currentSummons == null || currentSummons.Count(summon => !summon.IsDead()) < maxAliveSummons))
        {
            if (base.Use())
            {
                StartCoroutine(UseSummon(targetPos));
                return true;
            }
        }
        return false;
    }
    public override void Update()
    {
        base.Update();
        if (currentSummons != null)
        {
            bool someoneIsAlive = currentSummons.Any(summon => !summon.IsDead());
            bool shouldForceSummonerCoolDown = someoneIsAlive && owner.CharType == CharType.Summoner && owner is Hero;
            if (shouldForceSummonerCoolDown)
            {
                // Reset on every frame while a summon lives, so the cooldown starts running only
                // after all of them are dead.
                ForceCooldown(CooldownTotal);
            }
        }
    }

    protected virtual IEnumerator UseSummon(Vector3 targetPos)
    {
        // calcula a posição do invocado e logo em seguida faz o verifical dele
        targetPos = new Vector3(Mathf.Clamp(targetPos.x, LevelManager.GetInstance().modeController.MinCharacterX, LevelManager.GetInstance().modeController.MaxCharacterX), targetPos.y, targetPos.z);

        if (owner is Hero)
        {
            yield return null;
            // For heroes, summonTime is compared with normalizedTime, a fraction of the "special"
            // animation; other owners wait summonTime in seconds.
            while (owner.animationController.myAnimation["special"].normalizedTime < summonTime && owner.animationController.myAnimation["special"].enabled)
                yield return null;
        }
        else
        {
            yield return new WaitForSeconds(summonTime);
        }
        // An owner that died during the wait creates nothing.
        if (owner.IsDead()) yield break;
        // Example: randomCountToSummon 2 with three prefabs gives two random summons; 0 gives
        // three, one per prefab.
        int count = randomCountToSummon > 0 && Summons.Length > 0 ? randomCountToSummon : Summons.Length;

        // Se a lista for null, inicializa
        if (currentSummons != null)
        {
            // Pruning dead summons here keeps the list from growing across casts.
            var aliveSummons = currentSummons.Where(summon => !summon.IsDead());
            currentSummons = aliveSummons.ToList();
        }
        else
        {
            currentSummons = new List<CharController>();
        }
        
        for (int i = 0; i < count; i++)
        {
            // The offset accumulates, so each summon lands up to one unit from the previous one's
            // x.
            targetPos.x += Random.Range(-1f, 1f);
            CharController currentSummon = CreateSummon(i, targetPos);
            CreateVisualEffect(currentSummon.transform.position + Vector3.back);
            currentSummons.Add(currentSummon);
        }        
    }

    protected virtual CharController CreateSummon(int summonIndex, Vector3 targetPos)
    {
        // Truncated to int: level 7 at 0.5 gives 3. Only the non-summoner branch uses it.
        int spawnLevel = summonLevel == 0 ? (int)(owner.status.level * percentLevelBasedOnSummoner) : summonLevel;
        // Random picks may use any prefab in Summons.
        int summonType = this.randomCountToSummon > 0 ? Random.Range(0, Summons.Length) : summonIndex;

        GameObject skillSummon = Instantiate(this.Summons[summonType]) as GameObject;
        Vector3 position = Vector3.zero;
        
        CharController summonCharController = skillSummon.GetComponent<CharController>();        

        // Summoners and bosses spawn at the chosen x, with stats from CacheTeamInfo by owner
        // level. Other owners spawn one unit ahead in their facing direction, with enemy stats at
        // spawnLevel.
        if (owner.CharType == CharType.Summoner || owner.bossController != null)
        {
            position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(targetPos.x, 0.3f);            
            CharStats summonStats = CacheTeamInfo.GetSummonStats(owner.status.level);
            summonCharController.Init(summonStats);
        }
        else
        {
            // No dungeon, spawna o que tá a frente do inimigo, que pode não ser a posição do seu herói especificamente
            position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(owner.X + owner.CurrentDirection, 0.3f);
            summonCharController.Init(CacheEnemies.GetStats(summonCharController.EnemyType, spawnLevel));
        }

        // A fixed virtual Z is kept when the prefab sets one; otherwise the depth is random
        // between 0.1 and 0.9.
        float v = summonCharController._useFixedVirtualZ ? summonCharController.virtualZPosition : Random.Range(0.1f, 0.9f);
        summonCharController.modelContainer.SetVirtualZ(v);

        summonCharController.transform.position = position;
        Enemy enemy = summonCharController.GetComponent<Enemy>();
        if (enemy != null)
        {
            LevelManager.GetInstance().modeController.RegisterEnemy(enemy, false);
        }

        // Summons of an enemy hero are set to the enemy side.
        if (owner.isEnemy && owner is Hero)
            summonCharController.SetAsEnemy();

        // Se for um summoner comum, eles precisam andar na mesma direção do summoner
        if (skillSummon.GetComponent<DirectionWalk>() != null)
        {
            // Walkers take the owner's current facing, and group followers get the owner as their
            // summoner.
            skillSummon.GetComponent<DirectionWalk>().direction = owner.CurrentDirection;
        }
        if (skillSummon.GetComponent<SummonFollowGroup>() != null)
        {
            skillSummon.GetComponent<SummonFollowGroup>().summoner = owner;
        }

        return summonCharController;
    }

    protected virtual void CreateVisualEffect(Vector3 targetPos)
    {
        VisualEffectsUtil.CreateVFXOnPosition(
            PrefabBank.Instance.particles.summonerSummonTarget, 
            targetPos, 
            3f, 
            0
        );

        // The second effect plays at the owner's weapon effect anchor, not at the summon.
        var weaponEffectAnchorPosition = owner.modelContainer.FindWeaponEffectAnchor().position;
        VisualEffectsUtil.CreateVFXOnPosition(
            PrefabBank.Instance.particles.summonerSummonWeapon,
            weaponEffectAnchorPosition,
            1f, 
            3f
        );
    }
}
