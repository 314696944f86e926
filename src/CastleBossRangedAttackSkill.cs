/*
 * Fires the castle boss's cannon volley. Use schedules a CompleteCastSkill whose use phase lasts
 * the attack01 animation plus 0.1 and starts that animation in Run. The animation then calls
 * FireProjectiles through the animation listener, which launches three explosive missiles from the
 * cannon bone. Targets come from SetTargets when they were given, otherwise from the current
 * target with some spread.
 */
using UnityEngine;

public class CastleBossRangedAttackSkill : CompleteCastSkill
{
	public Transform cannonTransform;
	public float colliderRadius = 0;
	public bool setAmmoTransformRotation = false;
	public float ammoScale;
	
	Vector3[] _targets;
	Ammunition quiver;
	
	
	public float _temporaryTimeBeforeShoot;
	public float _temporaryTimeAfterShoot;

	void Start () {
		// The cannon is found by bone name; if several bones match, the last one wins.
		Transform[] childTransforms = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in childTransforms) 
		{
			if (t.name == "Boss_Canhao") {
				cannonTransform = t;
			}
		}
		bool rotatesWithBehavior = false;
		Vector3 baseRotation = transform.rotation.eulerAngles;
		
		
		quiver = new Ammunition(owner, colliderRadius, baseRotation, transform.localScale, rotatesWithBehavior, GetComponent<AmmoList>());
	}

	
	public override bool Use ()
	{
		if(IsReady && owner.mind.Target != null)
		{
			Setup(this._temporaryTimeBeforeShoot, owner.animationController.attack01.length + 0.1f, this._temporaryTimeAfterShoot,true);
			
			OnUseStart = Run;
			
			base.Use();
			return true;
		}
		return false;
	}
	
	void Run()
	{
		owner.LookToMyTarget();
		owner.animationController.Attack01(1);
	}
    
    
	
	public void FireProjectiles()
	{

        float delta = 0;

       

		// Flight time grows with each of the three shots, since delta adds 0.7 to 0.9 per shot;
		// for example 0.8, 1.6 and 2.4.
		for (int i = 0; i < 3; i++)
		{
                delta += Random.Range(0.7f, 0.9f);

                float range = Random.Range(-0.5f, 1.5f);
                Vector3 target;

                if (_targets == null)
                {
                    target = owner.mind.Target.transform.position;
                    // The first shot aims straight at the target; later shots land 0.5 units
                    // behind to 1.5 units beyond it, along the boss's facing.
                    if (i > 0)
                        target.x += range * owner.CurrentDirection;
                }
                else
                {
                    target = _targets[i];
                }

                Vector3 position = new Vector3(cannonTransform.position.x, cannonTransform.position.y, 0);

                Vector3 velocity = RangedAttackSkill.FireRangedAttack(position,
                  target,
                  delta, true);

                float cleaveFactor = 1;
                float armorHulk = 1;
                float initialExplosionTime = 1;
                float rotationOffset = 4;

                Buff buff = null;
                float buffTime = 3.0f; 
                // A 3-second buff rides on the missile only when the ammo list maps the quiver
                // image to a valid effect.
                if (GetComponent<AmmoList>().GetBuffForProjectile(quiver.img) != EffectType.Invalid)
                {
                    buff = new Buff(buffTime, GetComponent<AmmoList>().GetBuffForProjectile(quiver.img));
                }

                ExplosiveProjectile.GenerateMissile(owner, cleaveFactor, position, velocity, quiver.getRandomImg(), GetComponent<AmmoList>().GetVisualEffectForProjectile(quiver.img), DamageMultiplier, armorHulk, initialExplosionTime, null, rotationOffset, true, buff, null);
		}
		
	}
	
	public void RemoveTargets()
	{
		_targets= null;
	}
	
	public void SetTargets(Vector3[] targets)
	{
		// Arrays of any other length are ignored and the previous targets kept, since
		// FireProjectiles reads indices 0 to 2.
		if (targets.Length != 3) 
		{
			Debug.LogWarning("Should always set 3 targets");
			return;	
		}
		_targets = targets;
	}
}
