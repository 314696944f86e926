/*
 * Runs the carry objective. The object spawns a princess at its position and screams on a timer,
 * with the volume fading by horizontal distance from the main camera. The first living non-summon
 * hero to touch it picks it up, and it then rides above that hero. If the hero dies, the object
 * drops back beside the princess. Once it comes within 2 units in X of the mode's start, it
 * reports the return to IngameModeCarry, triggers the princess reaction and destroys itself. Init
 * must supply the mode before the object can be picked up.
 */
using UnityEngine;
using System.Collections;

public class ObjectToCarry : MonoBehaviour
{
    private IngameModeCarry _ingameModeCarry;

    public float teamVelocity = 0.5f;
    private Hero _attachedChar;
    public PrincessController _princess;
    private bool _coroutineRunning;


    public float _screamTimer = 5f;

    private Transform _audioListener;
    public AudioClip _audioClip;
    public float _audioVolume = 1f;

    public float _screamDistance;
    private float _screamCounter;

    /// <summary>
    /// The last instance to wake becomes the global Instance, and OnDestroy clears it.
    /// </summary>
    private static ObjectToCarry _instance = null;
    public static ObjectToCarry Instance
    {
        get {           return _instance; }
    }

    public bool IsHeroHolding
    {
        get { return (_attachedChar != null); }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    // Use this for initialization
    void Start ()
    {
        _attachedChar = null;
        _audioListener = Camera.main.transform;

        _princess = CreatePrincess();
        // The first scream is delayed by half a period more. With the default 5 s timer it comes
        // 7.5 s after Start, then every 5 s.
        _screamCounter = Time.time + _screamTimer * 1.5f;
    }

    public void Init(float x, IngameModeCarry imc)
    {
        transform.position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(x, 0.3f);
        _ingameModeCarry = imc;
        _coroutineRunning = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (_attachedChar == null)
        {
            Hero hero = other.GetComponent<Hero>();
            if (hero != null && !hero.IsDead() && hero.charType != CharType.Summon)
            {
                StartCoroutine(PrincessJoinGroupCeremony(hero));
            }
        }
    }

    void Update ()
    {
        if (_attachedChar != null)
        {
            if (_attachedChar.IsDead())
            {
                // Dropping restores the scale and clears the ceremony flag, so another hero can
                // pick the object up again.
                transform.localScale = Vector3.one * 0.5f;
                transform.position = _princess.transform.position;
                _attachedChar = null;
                _coroutineRunning = false;
            }
            else
            {
                transform.position = _attachedChar.transform.position + Vector3.up * 0.7f;

                if (Distance.X(transform.position, _ingameModeCarry.StartX) < 2f)
                {
                    _ingameModeCarry.ObjectToCarryReturned();
                    _princess.FallInLove();
                    Destroy(gameObject);
                }
            }
        }
        else if(Time.time > _screamCounter)
        {
            _screamCounter = Time.time + _screamTimer;

            // Volume falls linearly with X distance. With _screamDistance 10 and the camera 4
            // units away, the clip plays at 1 - 4/10 = 0.6. Beyond 10 units it stays silent.
            var distance = Mathf.Abs(_audioListener.position.x - transform.position.x);
            if (distance <= _screamDistance)
                SoundManager.Instance.PlaySoundEffect(_audioClip, 1 - (distance/_screamDistance));

        }
	}

    IEnumerator PrincessJoinGroupCeremony(Hero hero)
    {
        // The flag stays true while the object is held. Triggers during the surprise animation or
        // while carried therefore start no second ceremony.
        if (!_coroutineRunning)
        {
            _coroutineRunning = true;
            _princess.Surprise();

            yield return new WaitForSeconds(_princess.animationController.GetSurprisedAnimationTime());
            {
                _attachedChar = hero;
                _ingameModeCarry.ObjectToCarryActivated();
                transform.localScale = Vector3.one * 0.12f;
                _princess.Setup(gameObject.transform);
            }
        }
    }

    PrincessController CreatePrincess()
    {
        PrincessController princess = Instantiate(PrefabBankChar.Instance.GetPrincessPrefab(), transform.position, Quaternion.identity) as PrincessController;
        return princess;
    }
}
