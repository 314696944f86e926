/*
 * Makes a character walk up to its target and blow itself up. Think asks to act once the target is
 * within attack distance, once life is gone, or once the blast is under way. Act then starts one
 * coroutine that tints the model and speeds up its suicide animation for timeToExplode seconds.
 * After that it damages every CharController inside explosionRadius on a single chosen physics
 * layer, spawns the pooled explosion effect, shakes the camera, zeroes life and hides the model.
 */
using Legacy.Database;
using System.Collections;
using UnityEngine;

public class ExplodeOnTarget : ActionStep
{
    public bool debugRadius = true;
    public float explosionRadius = 0.3f;
    public float timeToExplode = 3f;
    public float _tremorTime = 1f;
    public float _tremorMagnitude = 0.07f;
    /// <summary>
    /// Act sets this before starting the coroutine, so repeated Act calls never start a second
    /// explosion and Think keeps claiming control.
    /// </summary>
    private bool willExplode;

    public ExplodeOnTarget()
    {
    }

    public override void Act()
    {
        if (willExplode)
        {
            return;
        }
        willExplode = true;
        StartCoroutine(ExplosionCoroutine());
    }

    public override bool Think()
    {
        if (willExplode)
        {
            return true;
        }

        // A character whose life is already at zero still asks to act, so it explodes instead of
        // idling.
        if (controller.status.currentLife <= 0f)
        {
            return true;
        }

        return controller.mind.Target != null && Distance.FatX(controller.mind.Target, controller) <= controller.CurrentStats.attackDistance;
    }


    public void Start()
    {
        // Reserves one pooled instance of the explosion effect that the coroutine spawns at the
        // end.
        ObjectPool.instance.TryAddPoolElement(PrefabBank.Instance.particles.forestSuicideExplosion.gameObject, 1);
    }

    private IEnumerator ExplosionCoroutine()
    {
        float t = 0f;

        SuicideAnimationHelper helper = gameObject.GetComponent<SuicideAnimationHelper>();
        helper.Suicide(1f);

        while (t < timeToExplode)
        {
            if (controller.IsDead())
            {
                yield break;
            }
            Color color = BattleColorPalette.explodeOnTargetTint;
            // Alpha ramps from 0 toward 0.7 as t nears timeToExplode; with the default 3 s, t =
            // 1.5 gives alpha 0.35.
            SetModelColor(new Color(color.r, color.g, color.b, t / timeToExplode * 0.7f));
            t += Time.deltaTime;
            // Animation speed grows linearly with t, from 1 at the start to 11.5 at t = 3.
            helper.SuicideSetSpeed(1f + 3.5f * t);
            yield return null;
        }

        if (controller.IsDead())
        {
            yield break;
        }
        // The layer bit is chosen from isEnemy, and the choice between the two layers is swapped
        // once life has dropped to zero.
        int layer = controller.status.currentLife <= 0f ? (controller.isEnemy ? 10 : 8) : (controller.isEnemy ? 8 : 10);
        Collider[] cols = Physics.OverlapSphere(controller.transform.position, explosionRadius, 1 << layer);
        foreach (Collider col in cols)
        {
            CharController target = col.GetComponent<CharController>();

            if (target != null)
            {
                DamageInfos damageInfo = new DamageInfos();
                damageInfo.SetCritical(false);
                damageInfo.SetEvasion(false);
                // Damage is computed from this character with crit and evasion switched off, then
                // applied to each target's armor.
                DamageManager.Instance.CalculateMyDamage(controller, null, 1f, DamageType.Melee, ref damageInfo);
                DamageManager.Instance.ArmorTakeDamage(target, ref damageInfo);
            }
        }
        VisualEffectsUtil.CreateVFXOnPosition(PrefabBank.Instance.particles.forestSuicideExplosion, controller.GetModelPosition(), 1f, 3f);
        controller.GetComponent<SpecialDeathForForestSuicider>().explode = true;
        CameraController.Instance.Tremor(_tremorMagnitude, _tremorTime);
        controller.status.currentLife = 0f;
        controller.modelContainer.HideModel();
    }

    private void SetModelColor(Color color)
    {
        MeshFilter[] meshs = controller.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter mesh in meshs)
        {
            MeshUtil.Tint(mesh, color);
        }
    }

    private void OnDrawGizmos()
    {
        if (debugRadius && controller != null && !controller.IsDead())
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(controller.transform.position, explosionRadius);
        }
    }
}
