/*
 * Spawns a pet's model and, in battle, makes it trail its team by walking toward the team's pet
 * position each frame and snapping onto the terrain. Setup must run before Start, because Start
 * reads the team, battle flag and animate flag to build the model and, in battle only, a
 * MovementController that calls back through GetPosition and GetSpeed. RunAway switches from
 * following to walking in a fixed direction. Stat and passive-skill queries go to an attached
 * PetSkill together with the stored attribute.
 */
using UnityEngine;

//========================================================================
public class Pet : MonoBehaviour, MovementControllerListener
{
    public GameObject modelPrefab;
    public bool flying = false;
	public AudioClip _sound;
	public PetType petType;

    PetAnimationController animationController;
    TeamController team;
    ModelContainer modelContainer;
    bool isInBattle;
    int level;
    float attribute;
	MovementController _movementController;
	float _walkDirection = 0;
    bool runAway = false;
    public ModelContainer ModelContainer{get{return modelContainer;}}
    public int Level{get{return level;}}

    public float shadowScale = 1.0f;
    public float height = 0.5f;
    private bool _animate = true;
    //*************************************//************************
    void Awake()
    {
        this.gameObject.layer = 21; //affection areas
    }

    //********************************************************************
    void CreateModel()
    {
        this.modelContainer = (new GameObject("ModelContainer")).AddComponent<ModelContainer>();
        // Shadow scale is zero outside battle.
        modelContainer.Setup(this.gameObject, modelPrefab, isInBattle ? shadowScale : 0, true, 0);

        // Flying pets get a FlyingPet component with different Init values in and out of battle.
        if(flying)
        {
            FlyingPet flyingPet = modelContainer.gameObject.AddComponent<FlyingPet>();
            if(isInBattle)
            {
                flyingPet.Init(0.075f, 0.41f, 0.25f);
            }else{
                flyingPet.Init(0.02f, 0.041f, 0.25f);
            }
        }

        modelContainer.transform.localEulerAngles = new Vector3(0, 180, 0);

        // Team may be null here, in which case the virtual Z is left unset.
        if(team != null)
        {
            modelContainer.SetVirtualZ(team.PetPosition.y);
        }

        animationController = this.gameObject.AddComponent<PetAnimationController>();
        animationController.Setup(this);
        // An animate flag stored by Setup is applied here, once the animation controller exists.
        if(!_animate)
        {
            Animate(_animate);
        }
    }

    //********************************************************************
    void CreateController()
    {
        // Outside battle no MovementController is created, so Update returns early and IsMoving
        // reports false.
        if(!isInBattle)
            return;

		this._movementController = new MovementController(this);
        if(GameManager.Instance.CurrentState == GameManager.State.HomeCastle ||
           GameManager.Instance.CurrentState == GameManager.State.TutorialHomeCastle)
        {
            _movementController.speedSmoothing = 5.0f;
        }else{
            _movementController.speedSmoothing = 2.0f;
        }
    }

    //********************************************************************
    public void Setup(TeamController team, bool isInBattle, int level, float attribute, bool animate = true)
    {
        this.team = team;
        this.isInBattle = isInBattle;
        this.level = level;
        this.attribute = attribute;
        this._animate = animate;
    }

    //********************************************************************
    void Start()
    {
        _walkDirection = 0;
        CreateModel();
        CreateController();
    }

    //********************************************************************
    void Update()
    {
        if(!isInBattle)
            return;

        if(!runAway)
        {
            // The raw distance, not a unit value, is passed as the direction along with the target
            // X; e.g. the team's pet spot at x 5 and the pet at x 3 gives 2.
            _walkDirection = team.PetPosition.x - this.transform.position.x;
		    _movementController.Walk(_walkDirection, 1, true, team.PetPosition.x);
        }else{
		    // After RunAway the direction is the fixed -1 or 1 and no target is used.
		    _movementController.Walk(_walkDirection, true);
        }

        UpdateMovement();
    }

	//*************************************//************************
    void UpdateMovement()
    {
        _movementController.UpdateSmoothedMovementDirection();

        bool collided = false;
        Vector3 movement = _movementController.GetActualMotion(out collided);
        float posX = this.transform.position.x + movement.x;
        float posY = this.transform.position.y;
        LevelManager levelManager = LevelManager.GetInstance();
        if(levelManager != null && levelManager.terrain != null && !_movementController.antiGravity)
        {
            // The pet sits 0.1 above the terrain; Z is forced to 0 below.
            float terrainY = levelManager.terrain.GetYAtX(posX) + 0.1f;
            posY -= _movementController.gravity * Time.deltaTime;
            if(posY < terrainY)
            {
                posY = terrainY;
            }
        }

        this.transform.position = new Vector3(posX,
                                              posY,
                                              0);
        // Facing is set through the sign of the X scale: on collision it matches the team's
        // direction, while moving it matches the walk direction, and otherwise it is left as is.
        if(collided)
        {
            _movementController.Stop();
            modelContainer.transform.localScale = new Vector3(Mathf.Sign(team.CurrentDirection), 1 , 1);
        }else if (IsMoving()){
            modelContainer.transform.localScale = new Vector3(Mathf.Sign(_walkDirection), 1 , 1);
        }

        // Cleared every frame, so no in-air velocity carries over between frames.
        _movementController.inAirVelocity = Vector3.zero;
    }

    //********************************************************************
    public void ModifyTeam(TeamController team)
    {
        // Without a PetSkill component the pet adds nothing to the team, to stats or to passive
        // skills.
        PetSkill skill = this.GetComponent<PetSkill>();
        if(skill != null)
        {
            skill.ModifyTeam(team, attribute);
        }
    }

	//********************************************************************
	public void AddBonusStats(StatSetModification statSetModification)
	{
        PetSkill skill = this.GetComponent<PetSkill>();
        if(skill != null)
        {
            skill.AddBonusStats(statSetModification, attribute);
        }
	}

    //********************************************************************
    public PassiveSkillDescriptor GetPassiveSkillDescriptor()
    {
        PetSkill skill = this.GetComponent<PetSkill>();
        if(skill != null)
        {
            return skill.GetPassiveSkillDescriptor(attribute);
        }
        return null;
    }

	//*************************************//************************
    public void RunAway(WalkDirection walkDirection)
    {
        runAway = true;

        if(walkDirection == WalkDirection.Left)
        {
            _walkDirection = -1;
        }else{
            _walkDirection = 1;
        }
    }

	//********************************************************************
	public bool IsMoving()
	{
        // False when no controller exists, as is the case outside battle.
        return _movementController != null ? _movementController.isMoving : false;
	}

    public float Height {get {return height;}}

    //********************************************************************
    public void Animate(bool animate)
    {
        // Needs the animation controller created in Start; before that, pass the flag through
        // Setup.
        animationController.Animate(animate);
        if(flying)
        {
            modelContainer.gameObject.GetComponent<FlyingPet>().Animate(animate);
        }
    }

	//********************************************************************
	public void PlaySound()
	{
		if(_sound != null)
		{
			SoundManager.Instance.PlaySoundEffect(_sound, false);
		}
	}

    #region MovementControllerListener
    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public float GetSpeed()
    {
        // Running away uses a fixed speed of 1; following uses 1.2 times the team's max velocity.
        return runAway ? 1: team.MaxVelocity * 1.2f;
    }
    #endregion

    #region StaticHelpers
    public static int GetForm(PetType type, int level)
    {
        // Only pet-set types change form: level 20 or more gives 3 and level 10 to 19 gives 2, so
        // level 15 yields 2; every other type is form 1.
        if(TBTable.Info.Set.IsPetSet(type))
        {
            if(level >= 20)
                return 3;

            if(level >= 10)
                return 2;
        }

        return 1;
    }
    #endregion
}
