/*
 * Drives one character's per-frame motion and combat actions for its CharController, which must
 * call Update once per frame. It owns a SkillController, a MovementController and a JumpController
 * built around the same owner, and passes most movement and skill calls on to them. Update reads
 * the animation state every second frame, then moves the character along X, drops it toward the
 * terrain and turns the model to face the way it travels. Basic attacks are gated by that sampled
 * state, by any running skill and by a time-based cooldown derived from attack speed.
 */
using UnityEngine;
using MissionType = CacheMission.MissionType;

public class MotionController
{
    CharacterState characterCurrentState;
    CharController owner;
    SkillController skillController;
    BasicAttackSkill mainAttack;
    MovementController movementController;
	JumpController jumpController;
    /// <summary>
    /// Time.time at which the next basic attack is allowed; -1 means ready, since Time.time is
    /// never negative.
    /// </summary>
    float attackCooldownCounter;
    /// <summary>
    /// Flips on every Update, so the animation state is read only on every second frame.
    /// </summary>
    bool _readStateToggler;
    Vector3 lastPosition;
    /// <summary>
    /// Facing last set through SetDirection; starts at 1.0 and is compared against movement
    /// directions to detect turns.
    /// </summary>
    float _currentDirection = 1.0f;
    //********************************************************************
    public MotionController(CharController owner)
    {
        characterCurrentState = CharacterState.Idle;
        this.owner = owner;
        skillController = new SkillController(owner);
        mainAttack = owner.GetComponent<BasicAttackSkill>();
        movementController = new MovementController(owner);
		jumpController = new JumpController(owner, movementController);
        this.attackCooldownCounter = -1;

        // Home castle scenes use a speed smoothing of 5.0; other scenes keep the
        // MovementController's own value.
        if(GameManager.Instance.CurrentState == GameManager.State.HomeCastle ||
           GameManager.Instance.CurrentState == GameManager.State.TutorialHomeCastle)
        {
            movementController.speedSmoothing = 5.0f;
        }
    }

    //********************************************************************
    public SkillController HeroSkillController
    {
        get { return skillController; }
    }

    //********************************************************************
    public bool HasPassiveSkills()
    {
        return (skillController.PassiveSkills != null && skillController.PassiveSkills.Count > 0);
    }

    public Skill MainAttack
    {
        get { return mainAttack; }
    }

    public bool AntiGravity{ get{return movementController.antiGravity;} set{movementController.antiGravity = value;}}
    public bool IsMoving {get{ return movementController.isMoving; }}
    public Vector3 Direction {get{return movementController.direction;} set {movementController.direction = value;}}
    /// <summary>
    /// Mathf.Sign returns 1 for zero as well, so this is always either 1 or -1.
    /// </summary>
    public float LastDirection {get{return Mathf.Sign(_currentDirection);}}
    public float MovementTerrainMultiplier {get{return movementController.terrainMultiplier;}}

    //********************************************************************
    public void SetDirection(int direction, bool forced = false)
    {
        // Unforced turns are ignored while attacking or using a skill, so the model does not flip
        // mid-action; pass forced to override.
        if (!forced)
        {
            if (owner.IsAttacking || owner.IsUsingSkill)
                return;
        }

        // With FlipBlock set the model keeps its rotation, but the new direction is still recorded
        // below and can still stop movement.
        if(!owner.FlipBlock)
        {
	        // A positive direction yaws the model 180 degrees unless InvertModel swaps the two
	        // rotations; zero takes the non-positive branch.
	        if(direction > 0)
	        {
				if(owner.modelContainer.InvertModel)
					owner.modelContainer.transform.localRotation = Quaternion.identity;
				else
					owner.modelContainer.transform.localRotation = Quaternion.Euler(0, 180, 0);
	        }else{
				if(owner.modelContainer.InvertModel)
					owner.modelContainer.transform.localRotation = Quaternion.Euler(0, 180, 0);
				else
					owner.modelContainer.transform.localRotation = Quaternion.identity;
	        }
		}


        // Turning while the movement direction has an X part stops movement first; turns with a
        // zero X direction leave motion as it is.
        if(_currentDirection != direction)
        {
            if(movementController.direction.x != 0)
            {
                movementController.Stop();
            }
        }
        _currentDirection = direction;
    }

    //********************************************************************
    CharacterState ReadAnimationControllerState(CharAnimationController animationController)
    {
        // Walk wins if both clips play; anything other than walk or attack1 counts as Idle, so
        // this never yields UsingSkill.
        if(animationController.myAnimation.IsPlaying("walk"))
        {
            return CharacterState.Walking;
        }
        if(animationController.myAnimation.IsPlaying("attack1"))
        {
            return CharacterState.Attacking;
        }
        return CharacterState.Idle;
    }

    //********************************************************************
    public bool IsUsingSkill()
    {
        // Also true while the sampled state is UsingSkill, on top of the skill controller's own
        // check.
        if(skillController.IsUsingSkill() || CurrentState == CharacterState.UsingSkill)
            return true;

        return false;
    }

    //********************************************************************
    public bool IsAnySkillReady()
    {
        return skillController.IsAnySkillReady();
    }

    //*************************************************************************
    public bool UseSkill(Vector3 targetPos, CharController target, float castSpeed, bool interruptable)
    {
        // Animation plays only after the skill controller accepts the use; on refusal nothing
        // plays and false is returned.
        if(skillController.UseSkill(targetPos, target) == true)
        {
            // A negative castSpeed selects the default-speed Special animation; zero or more is
            // passed on as the playback speed.
            if(castSpeed < 0)
                owner.animationController.Special();
            else
                owner.animationController.Special(castSpeed);

            return true;
        }
        return false;
    }

    //*************************************************************************
    public bool UseSkillWithFade(Vector3 targetPos, CharController target, float castSpeed, bool interruptable)
    {
        if(skillController.UseSkill(targetPos, target) == true)
        {
            // In PVP, PVPCastle and Barbarian modes castSpeed is ignored and the skill effect
            // layer animation is not started.
            if(LevelManager.GetInstance().modeDescriptor.mode == IngameMode.PVP ||
               LevelManager.GetInstance().modeDescriptor.mode == IngameMode.PVPCastle ||
               LevelManager.GetInstance().modeDescriptor.mode == IngameMode.Barbarian)
            {
                owner.animationController.Special();
            }else{
                if(castSpeed < 0)
                    owner.animationController.Special();
                else
                    owner.animationController.Special(castSpeed);

                SkillEffectLayer.Instance.StartAnimation( owner.gameObject.GetComponentInChildren<CharacterModelContainer>().transform);
            }
            // Mission progress is reported only for non-enemy Hero owners, using the first skill
            // slot and the current level.
            if(owner.isEnemy == false && owner is Hero && skillController.skills[0] != null
               && LevelManager.GetInstance() != null){
	            CacheMission.TryReportProgress((int)MissionType.UseSpecificSkill, skillController.skills[0], LevelManager.GetInstance().modeDescriptor.level);
            }
            return true;
        }
        return false;
    }

    //*************************************////************************
    public bool UseAnySkill(Vector3 targetPos, CharController target)
    {
        return skillController.UseASkill(targetPos, target);
    }

    //*************************************////************************
    public void StartStatEffectSkills()
    {
        skillController.StartStatEffectSkills();
    }

    //*************************************//************************
    public void Refresh()
    {
        skillController.Refresh();
    }


    //*************************************//************************
    public void AssignMainAttack(BasicAttackSkill s)
    {
        mainAttack = s;
    }

    //*************************************//************************
    public void ResetAttackCooldown()
    {
        attackCooldownCounter = -1;
    }

    //*************************************//************************
    public bool UseBasicAttack()
    {
        return UseBasicAttack(true);
    }

    public bool UseBasicAttack(bool interruptable)
    {
        if(mainAttack != null)
        {
            // The state check uses the value sampled from animations, which can be up to one frame
            // old.
            if(characterCurrentState != CharacterState.Attacking &&
                skillController.IsUsingSkill() == false &&
                IsAttackCooldownReady())
            {

                // Heroes roll a new spectral element before each attack, which
                // StatusController.GetDamageElement uses for spectral weapons.
                if(owner is Hero)
                {
                    owner.status.GenerateSpectralElement();
                }
				// The cooldown is armed before Use runs, so a failed Use still spends it. Example:
				// attackSpeed 2 at Time.time 10 allows the next attack after 10.5. With
				// attackSpeed 0 the float division gives infinity, and attacks stay blocked until
				// ResetAttackCooldown.
				attackCooldownCounter = Time.time + (1.0f / owner.CurrentStats.attackSpeed);
				return mainAttack.Use();
			}
        }else{
            // A missing main attack logs an error and returns false instead of throwing.
            Debug.LogError("Must implement the MainAttack: "+owner.name);
        }
        return false;
    }

    private bool IsAttackCooldownReady()
    {
        // Strictly greater: at exactly the stored time the attack is not yet ready.
        return (Time.time > attackCooldownCounter);
    }

    public CharacterState CurrentState {get{return characterCurrentState;}}


    //*************************************//************************
    public void StopMovement()
    {
        movementController.Stop();
    }

    //*************************************//************************
    public void ResetMovement()
    {
        // Clears both speeds and points the direction along the owner's forward axis in world
        // space.
        movementController.verticalSpeed = 0;
        movementController.speed = 0;
        movementController.direction = owner.transform.TransformDirection(Vector3.forward);
    }

    //*************************************//************************
    void UpdateMovement()
    {
        // Direction smoothing advances only while the owner may move; GetActualMotion is still
        // queried every frame.
        if(owner.canMove)
        {
            movementController.UpdateSmoothedMovementDirection();
        }

        // Taken before moving, so the velocity computed below reflects this frame's displacement.
        lastPosition = owner.transform.position;

        bool collided = false;
        Vector3 movement = movementController.GetActualMotion(out collided);
        if(owner.controller != null && owner.gameObject.active && owner.canMove)
        {
            float posX = owner.gameObject.transform.position.x + movement.x;
            float posY = owner.gameObject.transform.position.y;
            LevelManager levelManager = LevelManager.GetInstance();
            // Gravity is a fixed step each frame, not an accelerating fall: Y drops by gravity
            // times deltaTime and is clamped to the terrain height plus FloorOffset. With no
            // terrain, or with antiGravity, Y stays unchanged.
            if(levelManager != null && levelManager.terrain != null && !movementController.antiGravity)
            {
                float terrainY = levelManager.terrain.GetYAtX(posX) + owner.FloorOffset;
                posY -= movementController.gravity * Time.deltaTime;
                if(posY < terrainY)
                {
                    posY = terrainY;
                }
            }

            // Only X and Y change; Z is kept from the current transform.
            owner.gameObject.transform.position = new Vector3(posX,
                                                              posY,
                                                              owner.gameObject.transform.position.z);
            if(collided)
            {
                movementController.Stop();
            }

            // Facing follows the movement direction through an unforced SetDirection, so it does
            // not turn while attacking or using a skill.
            if(movementController.currentDirection != 0 &&
                _currentDirection != movementController.currentDirection)
            {
                SetDirection((int)Mathf.Sign(movementController.currentDirection));
            }
        }

        // Computed even when the position was not written, which gives zero velocity for a
        // character that cannot move.
        movementController.velocity = (owner.transform.position - lastPosition)  / Time.deltaTime;
        if(owner.controller != null && owner.controller.isGrounded)
        {
            movementController.inAirVelocity = Vector3.zero;
        }
    }

	//*************************************//************************
	public void Walk(float direction, bool interruptible, bool skipLimitCheck)
    {
	    if(interruptible)
        {
	        owner.animationController.InterruptAnimation("attack1");
		}

		// Interruptible walks cut the attack1 animation and always move; otherwise walking only
		// goes ahead from Idle or Walking.
		if(interruptible || characterCurrentState == CharacterState.Idle || characterCurrentState == CharacterState.Walking)
        {
	    	movementController.Walk(direction, skipLimitCheck);
		}
    }

	//*************************************//************************
	public void Walk(float direction, float speedMultiplier, bool hasTarget, float targetX, bool interruptible)
    {
	    if(interruptible)
        {
	        owner.animationController.InterruptAnimation("attack1");
		}

		if(interruptible || characterCurrentState == CharacterState.Idle || characterCurrentState == CharacterState.Walking)
        {
        	movementController.Walk(direction, speedMultiplier, hasTarget, targetX);
		}
    }

    public void WalkBack(float direction)
    {
        movementController.WalkBack(direction, false);
    }

	//*************************************//************************
	public void Jump(float limitY)
	{
		jumpController.ApplyJumping(limitY);
	}

	//*************************************//************************
	public bool JumpHasReachedAppex()
	{
		return jumpController.HasReachedApex;
	}

    //*************************************//************************
    public void Stop()
    {
        movementController.Stop();
    }

    //*************************************//************************
    public CollisionFlags GetCollisionFlags()
    {
        return movementController.collisionFlags;
    }

	//*************************************//************************
	public void SetSpeed(float speed)
	{
		movementController.SetMovementSpeed(speed);
	}

	//*************************************//************************
    public void Update()
    {
        // The toggler starts false, so the first Update skips the read and the state stays Idle
        // for that frame.
        if(_readStateToggler)
        {
            characterCurrentState = ReadAnimationControllerState(owner.animationController);
        }
        _readStateToggler = !_readStateToggler;
        UpdateMovement();
    }
}
