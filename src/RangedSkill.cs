using System.Collections;
using UnityEngine;

/// <summary>
/// Fires a volley of burning arrows spread across the target area; the middle arrow also creates
/// the damaging field.
/// </summary>
public class RangedSkill : PlayerSkill
{
    public float radius;
    public float multValor;
    public float tickTime;
    public int animationArrowCount = 10;
    public float animationInitDelay = 0.3f;
    public float animationShotTime = 0.08f;
    public int animationMinParticlesPerArrow = 1;
    public int animationMaxParticlesPerArrow = 3;
    public string weaponName;

    public AudioClip _hitSFX;
    public float _hitSFXVolume;

    Transform weapon;
    GameObject arrow;

    public override bool Use(Vector3 targetPos, Targetable target)
    {
        if (!base.Use())
            return false;
        CreateReferenceArrow();
        UseRangedSkill(targetPos, target);
        return true;
    }
    protected override IEnumerator CheckEndAnimation()
    {
        yield return null;
    }
    void Start()
    {
        // O componente que contém a referência da arma é a renderização
        // do ícone da arma, que no caso do arqueiro é o componente 'model'
        if (weapon == null)
        {
            // The weapon transform is found by name among the model's children; with no match the
            // weapon stays null and shooting needs it.
            var componentsInChildren = owner.model != null ? owner.model.GetComponentsInChildren<Transform>() : null;
            if (componentsInChildren != null)
                foreach (Transform t in componentsInChildren)
                    if (t.name.Contains(weaponName))
                    {
                        weapon = t;
                        break;
                    }
        }

        // Effects are pre-pooled only for owners that can fight, so peaceful scenes skip the
        // allocation.
        if (owner.IsInBattle && !owner.IsPacifist)
        {
            var weaponEffect =
                PrefabBank.Instance.GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle.Fire, CharType.Archer)
                    .gameObject;
            ObjectPool.instance.TryAddPoolElement(weaponEffect, 10);
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.particles.archerBurningGround.gameObject, 15
            );
            ObjectPool.instance.TryAddPoolElement(
                PrefabBank.Instance.buffsParticles.GetEffectPrefab(SkillType.Slow).gameObject, 10
            );
        }

        effectOnTarget = SkillEffectOnTarget.Harmful;
    }
    void CreateReferenceArrow()
    {
        // The template arrow is built once and reused; it needs the owner's RangedAttackSkill ammo
        // image.
        if (arrow == null && owner.gameObject.GetComponent<RangedAttackSkill>().ammo != null && owner.gameObject.GetComponent<RangedAttackSkill>().ammo.img != null)
        {
            arrow = new GameObject("SkillProjectile");
            arrow.AddComponent<Rigidbody>();
            arrow.layer = (int)owner.ProjectileLayer;

            GameObject img = Instantiate(owner.gameObject.GetComponent<RangedAttackSkill>().ammo.img) as GameObject;
            img.transform.parent = arrow.transform;
            img.transform.localPosition = ModelContainer.GetVirtualZOffset(0.5f);

            VisualEffect[] vfx = img.GetComponentsInChildren<VisualEffect>(true);
            foreach (VisualEffect v in vfx)
            {
                // Effects copied from the ammo image are removed so the skill arrow carries only
                // the fire effect.
                Destroy(v.gameObject);
            }

            VisualEffect fireVfx = VisualEffectsUtil.CreateVFXOnPosition(
                PrefabBank.Instance.GetWeaponParticleEffectByStyle(WeaponParticleEffectStyle.Fire, CharType.Archer),
                Vector3.zero, 10f, 0);
            fireVfx.transform.parent = img.transform;
            fireVfx.transform.localPosition = Vector3.zero;

            var r = arrow.AddComponent<SphereCollider>();
            r.isTrigger = true;
            r.radius = 0.13f;
            // The template stays inactive; each shot instantiates and activates a copy.
            arrow.SetActiveRecursively(false);
        }
    }

    void PlayHitSFX()
    {
        if(_hitSFX != null){
            SoundManager.Instance.PlaySoundEffect(_hitSFX, _hitSFXVolume);
        }
    }
    #region Use
    void UseRangedSkill(Vector3 targetPos, Targetable target)
    {
        StartCoroutine(ShootArrows(targetPos.x, target));
    }

    IEnumerator ShootArrows(float targetX, Targetable target)
    {
        
        float theTargetX = target != null ? target.X : targetX;
        owner.StopAndLookToDirection((int)Mathf.Sign(theTargetX - owner.X));
        IsUsingSkill = true;

        yield return null;
        // Waits until the special animation reaches animationInitDelay, or stops early if that
        // animation is disabled.
        while (owner.animationController.myAnimation["special"].normalizedTime < animationInitDelay && owner.animationController.myAnimation["special"].enabled)
            yield return null;

        // pode ter mudado nesse tempo que passou, entao pegamos de novo
        theTargetX = target != null ? target.X : targetX;

        // cria as posições em x pra cada virada
        float[] xPositions = new float[animationArrowCount];
        
        // o jeito mais seguro que achei de não deixar as flechas fora do campo de efeito
        // da skill, ja que o destino delas é aleatório e pode deixar flechas de fora do círculo
        for(int i = 0; i < animationArrowCount; i++)
        {
            // Arrows are evenly spread from one edge to the other; with a single arrow it lands in
            // the centre.
            float t = animationArrowCount > 1 ? (float)i / (animationArrowCount - 1) : 0.5f;
            // The 0.05 margin lets the outer arrows land just past the field edge: radius 1 at x
            // 10 gives landings from 8.95 to 11.05.
            float start = theTargetX - radius - 0.05f;
            float end = theTargetX + radius + 0.05f;
            xPositions[i] = Mathf.Lerp(start, end, t);
        }

        // Shuffling only changes the firing order; the landing spots stay evenly spread.
        xPositions = xPositions.Shuffle();

        // a cada loop atira uma flecha, e ela aparece no chão
        for (int i = 0; i < animationArrowCount; i++)
        {
            // cria a flecha a partir da arma, que é a posição inicial
            var skillArrow = Instantiate(arrow) as GameObject;
            skillArrow.SetActiveRecursively(true);

            skillArrow.transform.position = weapon.transform.position;
            // Depth is forced to 0 so the arrow flies in the same plane as the terrain points it
            // aims at.
            skillArrow.transform.position = new Vector3(weapon.transform.position.x, weapon.transform.position.y, 0);

            // seta o destino e calcula a velocidade pra ela chegar lá
            float newX = xPositions[i];
            Vector3 targetPos = new Vector3(newX, LevelManager.GetInstance().terrain.GetYAtX(newX), 0);
            Vector3 velocity = RangedAttackSkill.FireHighArc(weapon.position, targetPos, 1f);
            skillArrow.rigidbody.velocity = velocity;

            // qual a quantidade de partículas que ela solta no caminho
            int particleCount = Random.Range(animationMinParticlesPerArrow, animationMaxParticlesPerArrow + 1);

            // a flecha cai na mesma direção em que ela foi atirada
            int direction = (int)Mathf.Sign(targetPos.x - weapon.position.x);

            // calcula, através da velocidade em x, quanto tempo de voo a flecha dura até chegar no chão
            float flightTime = Mathf.Abs((targetPos.x - weapon.position.x) / velocity.x);

            // chamamos a criação do projétil da flecha
            skillArrow.AddComponent<AoEDoTProjectile>().Setup(owner, targetPos, particleCount, direction, DurationTotal, PlayHitSFX, flightTime);

            // na flecha do meio, nós chamamos a criação do campo de efeito da skill
            if (i == animationArrowCount / 2)
            {
                skillArrow.GetComponent<AoEDoTProjectile>().CreateDotField(owner.status.currentStats.damage * multValor, DurationTotal, tickTime, radius, new Vector3(theTargetX, LevelManager.GetInstance().terrain.GetYAtX(theTargetX), 0));
            }

            float startWaitingTime = owner.animationController.myAnimation["special"].normalizedTime;
            // Spaces shots by animation progress, so cast speed changes the interval; a disabled
            // animation releases the remaining arrows without delay.
            while (owner.animationController.myAnimation["special"].normalizedTime < startWaitingTime + animationShotTime && owner.animationController.myAnimation["special"].enabled)
                yield return null;
        }

        IsUsingSkill = false;
    }
    #endregion    

    public override float GetAreaRadius()
    {
        return radius;
    }
}
