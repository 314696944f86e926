/*
 * Makes a princess character follow a target transform along X, speeding up the farther behind she
 * is, and keeps her on the terrain each frame. Start builds the model and a MovementController
 * that calls back through GetPosition and GetSpeed; Setup supplies the target and resets the
 * surprise and love flags. While following, a surprise animation and sound play every ten seconds.
 * FallInLove plays hearts, turns surprises off and holds its guard flag until she is left of the
 * level start. RunAway replaces following with a fixed direction.
 */
using UnityEngine;
using System.Collections;

public class PrincessController : MonoBehaviour, MovementControllerListener
{
    /// <summary>
    /// Seconds between surprise reactions while following.
    /// </summary>
    const float _interval = 10.0f;
    public GameObject modelPrefab;
    public PrincessAnimationController animationController;
    TeamController team;
    ModelContainer modelContainer;

    Transform _objToFollow;

    public AudioClip _sfx;
    float _counter;

    bool _fallingInLoveCoroutine;
    public ParticleSystem _hearts;

    MovementController _movementController;
    float _walkSpeed = 0;
    bool _runAway = false;

    public float shadowScale = 1.0f;
    public float height = 0.5f;
    private bool _animate = true;
    private bool _canSurprise = true;
    //*************************************//************************
    void Awake()
    {
        this.gameObject.layer = 21; //affection areas
    }

    //********************************************************************
    void CreateModel()
    {
        this.modelContainer = (new GameObject("ModelContainer")).AddComponent<ModelContainer>();
        modelContainer.Setup(this.gameObject, modelPrefab, shadowScale, true, 0);
        modelContainer.SetVirtualZ(0.6f);
        animationController = this.gameObject.AddComponent<PrincessAnimationController>();
        animationController.Setup(this);
        if(!_animate)
        {
            Animate(_animate);
        }
    }

    //********************************************************************
    void CreateController()
    {
        _movementController = new MovementController(this);
        _movementController.speedSmoothing = 2.0f;
    }

    //********************************************************************
    public void Setup(Transform objToFollow)
    {
        _objToFollow = objToFollow;
        _animate = true;
        // Sets the whole hierarchy to the Pet collision layer, after Awake has already set layer
        // 21 on the root.
        Hierarchy.SetLayerRecursively(gameObject, CollisionLayers.Pet);
        _fallingInLoveCoroutine = false;
        _canSurprise = true;
    }

    //********************************************************************
    void Start()
    {
        _walkSpeed = 0;
        CreateModel();
        CreateController();

        // Starts walking left with no target until Update has a transform to follow.
        _movementController.Walk(-1, false);
        // The counter starts at the interval, so the first Surprise call while following fires at
        // once.
        _counter = _interval;
    }

	//********************************************************************
	void Update ()
    {
        if(!_runAway && _objToFollow != null)
        {
            // Signed distance to the target, used both as the direction and to scale the speed.
            _walkSpeed = _objToFollow.position.x - this.transform.position.x;

		    // The multiplier is 0.5 plus the distance with a floor of 0.5, capped at 3, so it
		    // spans 1 to 3: distance 0.2 gives 1.0, 1 gives 1.5, 4 gives 3.
		    float speedMultiplier = Mathf.Min(0.5f + Mathf.Max(Mathf.Abs(_walkSpeed), 0.5f), 3.0f);
		    _movementController.Walk(_walkSpeed, speedMultiplier, true, _objToFollow.position.x);

            Surprise();
        }else{
		    // With no target, or after RunAway, she keeps walking along the last stored value with
		    // no target X.
		    _movementController.Walk(_walkSpeed, true);
        }

        UpdateMovement();

        // Facing only updates while moving; a positive direction yaws the model 180 degrees.
        if(IsMoving())
        {
            if(Mathf.Sign(_walkSpeed) > 0)
            {
                modelContainer.transform.localRotation = Quaternion.Euler(0, 180, 0);
            }else{
                modelContainer.transform.localRotation = Quaternion.identity;
            }
        }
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
            // She sits 0.12 above the terrain; Z is forced to 0 below.
            float terrainY = levelManager.terrain.GetYAtX(posX) + 0.12f;
            posY -= _movementController.gravity * Time.deltaTime;
            if(posY < terrainY)
            {
                posY = terrainY;
            }
        }

        this.transform.position = new Vector3(posX,
                                              posY,
                                              0);
        if(collided)
        {
            _movementController.Stop();
        }

        _movementController.inAirVelocity = Vector3.zero;
    }

    //*************************************//************************
    public void RunAway(WalkDirection walkDirection)
    {
        _runAway = true;

        if(walkDirection == WalkDirection.Left)
        {
            _walkSpeed = -1;
        }else{
            _walkSpeed = 1;
        }
    }

    public bool IsMoving()
    {
        return _movementController.isMoving;
    }

    public void Surprise()
    {
        _counter += Time.deltaTime;
        // The counter keeps running while surprises are off, so a surprise can fire on the first
        // frame after Setup turns them back on.
        if(_canSurprise && _counter > _interval)
        {
            animationController.PlaySurprise();
		    SoundManager.Instance.PlaySoundEffect(_sfx,false);
            _counter = 0.0f;
        }
    }

    //********************************************************************
    public void Animate(bool animate)
    {
        animationController.Animate(animate);
    }

    //********************************************************************
    public void FallInLove()
    {
        StartCoroutine(FallInLoveAndQuitCoroutine());
    }

    //********************************************************************
    IEnumerator FallInLoveAndQuitCoroutine()
    {
        // A call made while an earlier run is active ends at once, so hearts and sound are not
        // restarted.
        if(!_fallingInLoveCoroutine)
        {
            _fallingInLoveCoroutine = true;
            _canSurprise = false;
            PlayHearts();
            PlayLoveAnimation();
            PlayLoveSound();
            yield return new WaitForSeconds(3.0f);

            // Waits frame by frame until her X is at or left of one unit before the mode's StartX;
            // surprises stay off afterwards until Setup.
            while(transform.position.x > LevelManager.GetInstance().modeController.StartX - 1)
            {
                yield return null;
            }

            _fallingInLoveCoroutine = false;
        }
    }

    //********************************************************************
    void PlayHearts()
    {
        _hearts.Play();
    }

    //********************************************************************
    void PlayLoveAnimation()
    {

    }

    //********************************************************************
    void PlayLoveSound()
    {

    }

    #region MovementControllerListener
    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public float GetSpeed()
    {
        // Zero speed while there is no target; otherwise 1 when running away, or twice the level
        // team's max velocity.
        if(_objToFollow == null)
            return 0;

        return _runAway ? 1: LevelManager.GetInstance().team.MaxVelocity * 2f;
    }
    #endregion
}
