/*
 * Base behaviour for a character's active skill: it tracks cooldown, plays attack sound and voice,
 * and previews targets. Use runs only when the skill is off cooldown and the owner is alive; it
 * calls ForceCooldown with the level- and stat-scaled CooldownTotal, then PlaySound. Update clears
 * onCooldown once Time.time passes the stored end time. Owner stats feed CooldownTotal,
 * DurationTotal and the sound delay, and the owner is looked up lazily on the same GameObject.
 * SkillController records each successful use through SetInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Skill : MonoBehaviour {

	public float cooldown;
	public float cooldownDecrementPerLevel;
	public bool onCooldown;
	public float DamageMultiplier;
	public float Duration;
	public float DurationPerLevel;

	/// <summary>
	/// Absolute Time.time at which the current cooldown ends, not a remaining duration.
	/// </summary>
	[HideInInspector] public float timer;
	[HideInInspector] public SkillType skillType;
	
	public SkillEffectOnTarget effectOnTarget;
	
	public AudioClip _sfx;
	/// <summary>
	/// When set, a pending delayed sound effect is dropped; the coroutine resets the flag
	/// afterwards.
	/// </summary>
	protected bool _killSound;
	public AudioClip _attackVoice;
	public float _voiceDelay;
	private bool _voiceIsRunning;
	protected bool _killVoiceSound;
	
	public CharController _owner;

    public float volume = 1;
    public float _soundDelay = -1;
    public float _voiceVolume = 1;

    #region Properties
	//Getters Setters
	public bool IsUsingSkill { get; protected set; }
	public Targetable LastTarget { get; protected set; }
	public Vector3 LastTargetPos { get; protected set; }
	public float LastTime { get; protected set; }
	
	public SkillType SkillName
	{
		get 
		{ 
			return skillType; 
		}
	}	
	
	public float CooldownTotal
	{
		get
		{
			// Level cuts the base cooldown linearly, then the skillCooldown stat removes that
			// fraction: 10 - 0.5 * 4 = 8, then 8 - 8 * 0.25 = 6.
			float result = cooldown - cooldownDecrementPerLevel * owner.status.level;
			return result - result * owner.status.currentStats.skillCooldown;
		}		
	}
	
	public float DurationTotal
	{
		get
		{
			// Same shape as CooldownTotal but growing: 2 + 0.5 * 2 = 3, then 3 + 3 * 0.5 = 4.5.
			float result = Duration + DurationPerLevel * owner.status.level;
			return result + result * owner.status.currentStats.skillDuration;
		}	
	}
	
	public float CooldownPercentage
	{
		get
		{
			// Fraction of the cooldown still remaining: 1 just after use and 0 when ready.
			return Mathf.Clamp01 ( CooldownTime / CooldownTotal );
		}
	}
	
	public float CooldownTime
	{
		get
		{
			return Mathf.Max ( 0, timer - Time.time );
		}
	}
	
	public CharController owner
	{
		get
		{
			// Fetches the CharController on this GameObject on first access and keeps it.
			if (_owner == null && this != null && this.gameObject != null)
			{
				_owner = GetComponent<CharController>();
			}
			return _owner;
		}		
	}
	#endregion

	public virtual void Awake()
	{
		onCooldown = false;
		timer = 0;
		IsUsingSkill = false;
	}

	public virtual bool Use ()
	{
		if (onCooldown == false && owner.IsDead() == false)
		{
			// Uses the stat-scaled cooldown; a result of 0 or less leaves onCooldown false, so the
			// skill stays ready.
			ForceCooldown ( CooldownTotal);
			PlaySound();			
			return true;
		}
		return false;
	}
	
	
	
	public void PlaySound()
	{
        if (_sfx != null)
        {
            if (_soundDelay > 0)
            {
                // Higher attack speed shortens the delay: a 0.6 s delay at attack speed 2 waits
                // 0.3 s.
                StartCoroutine(PlayDelayedSoundEffect(_soundDelay / owner.CurrentStats.attackSpeed));
            }
            else
            {
                SoundManager.Instance.PlaySoundEffect(_sfx,volume);
            }
		}
		PlayVoice ();
	}
	
	IEnumerator PlayDelayedSoundEffect(float time)
	{
		while (time > 0)
		{
			// Checked every frame, so a kill request cancels the pending sound.
			if(_killSound) break;
			time -= Time.deltaTime;
			yield return null;			
		}
        if (_killSound == false)
        {
            // Skips the sound if the owner died during the wait.
            if (owner.IsDead() == false)
            {
                SoundManager.Instance.PlaySoundEffect(_sfx, volume);
            }
        }
        // Reset so that the next delayed sound is not cancelled.
        _killSound = false;
		yield break;
	}
	
	public void PlayVoice()
	{
		if (_attackVoice != null)
		{
			if (_voiceDelay <= 0)
			{
				SoundManager.Instance.PlaySoundEffect(_attackVoice,_voiceVolume);
			}
			else
            {
				if (!_voiceIsRunning)
                {
					StartCoroutine(PlayVoiceEffect());
				}
			}
		}
	}
	
	IEnumerator PlayVoiceEffect()
	{
		float t = 0;
		while ( t < _voiceDelay ) 
		{
			// Yields before counting, so the wait spans at least one frame even for tiny delays.
			yield return null;
			t += Time.deltaTime;
		}
        if (_killVoiceSound == false)
        {
            if (owner.IsDead() == false)
            {
                SoundManager.Instance.PlaySoundEffect(_attackVoice, _voiceVolume);
            }
        }
        _killVoiceSound = false;
		yield break;
	}
	
	//puts the skill on cooldown, even when it is not ready
	public virtual void ForceCooldown(float duration)
	{
		// Stores the absolute end time, which CooldownTime and Update read.
		timer = Time.time + duration;
		onCooldown = duration > 0;
	}		

	public virtual bool Use (Vector3 targetPos, Targetable target)
	{
		return Use ();
	}

	/// <summary>
	/// Determines whether this instance is ready.
	/// </summary>
	/// <returns><c>true</c> if this instance is ready; otherwise, <c>false</c>.</returns>
	public virtual bool IsReady
	{
		// Unlike Use, this also guards against a missing owner.
		get { return (onCooldown == false && owner != null && owner.IsDead() == false);}
	}

	public virtual void Update()
	{
		// Only this ends the cooldown; Use checks onCooldown, not the timer.
		if (onCooldown && timer < Time.time) 
		{
			onCooldown = false;
		}
	}

	protected void Refresh ()
	{
		onCooldown = false;
		timer = 0;
		IsUsingSkill = false;
	}
	
	public virtual float GetAreaRadius()
	{
		return 0;
	}	
	
	public virtual bool GetNeedMainTarget()
	{
		return false;
	}

	public void SetInfo (Vector3 targetPos, Targetable target, float time)
	{
		LastTargetPos = targetPos;
		LastTarget = target;
		LastTime = time;
	}
	
	//retrieves entities that the skill would target at position
	//increases range of the target if needed
	//or reduces the area of effect to 1 character area 0.3f
	//the output param color determines what color should be
	//tinted on the character
	public virtual List<CharController> PredictTargets(Vector3 inputPosition, out Color colorToTint)
	{		
		colorToTint = Color.white;
		// Only heroes whose skill counts as an attack or friendly skill get a prediction; all
		// others get null.
		if (this.owner is Hero && (SkillController.IsAttackSkill(this.owner as Hero) || 
		                                   SkillController.IsFriendlySkill(this.owner as Hero)))
		{
			List<CharController> targetList = new List<CharController>();
			inputPosition.z = 0;
			
			float radius = 0;			
			bool limitToFirst = false;
			// An area skill takes everyone in its radius. Otherwise a small 0.3 sphere is used,
			// and the result is later narrowed to the single nearest target.
			if (GetAreaRadius() > 0)
			{
				radius = GetAreaRadius();
				limitToFirst= false;
			}
			else
			{
				radius = 0.3f;
				limitToFirst = true;
			}
			
			Collider[] hitColliders;				
			// Only colliders on the layers in this mask are considered.
			hitColliders	= Physics.OverlapSphere(inputPosition, radius, 1280);
			if (hitColliders.Length > 0)
			{
				foreach (Collider c in hitColliders)
				{					
					CharController tcc = c.GetComponent<CharController> ();						
					if (tcc != null)								
					{													
						// Attack skills keep characters of the opposing side and friendly skills
						// keep those of the same side; the tint ends up as the color of the last
						// match.
						if(SkillController.IsAttackSkill(this.owner as Hero) && tcc.isEnemy != this.owner.isEnemy)
						{
							colorToTint = BattleColorPalette.mainTarget;
							targetList.Add (tcc);	
						}
						
						else if(SkillController.IsFriendlySkill(this.owner as Hero) && tcc.isEnemy == this.owner.isEnemy)
						{
							colorToTint = BattleColorPalette.mainFriendlyTarget;
							targetList.Add (tcc);	
						}
					}							
				}
			}
			
			if (limitToFirst && targetList.Count > 0)
			{
				if (targetList.Count == 1) 
				{
					return targetList;
				}
				else
				{
					CharController cc = targetList[0];	
					for (int i = 1; i < targetList.Count; i++)				
					{						
						// Keeps the candidate closest along x to the input; on ties the earlier
						// one stays.
						if (Distance.X (targetList[i].X, inputPosition.x)  < Distance.X (cc.X, inputPosition.x))
						{
							cc = targetList[i];
						}
					}
					targetList.Clear();
					targetList.Add (cc);
				}
			}			
			return targetList;
		}
		return null;
	}
	
}
