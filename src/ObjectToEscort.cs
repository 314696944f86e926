/*
 * Drives the escort objective. On wake it spawns a mounted character and a wagon tied to it. Init
 * places the character one unit past the mode's start on the terrain and listens for its death.
 * Update reports arrival once the character gets within 1.5 units in X of the end point. The state
 * field makes arrival report once and stops the arrival check after death.
 */
using UnityEngine;

public class ObjectToEscort : MonoBehaviour, ICharControllerListener
{
    public string _wagonLinkNodeName;

    private IngameModeEscort _ingameModeEscort;

    private State _state;
    private enum State
    {
        Going,
        Arrived,
        Destroyed
    }

    private const float _speed = 0.5f;
    public const float _virtualZ = 0.85f;

    private CharController _charController;
    public CharController CharController
    {
        get {return _charController; }
    }

    private Transform _linkAnchor;
    public Transform LinkAnchor
    {
        // The anchor is found by node name under the character model and cached once found. A miss
        // returns null and is retried on the next access.
        get 
        {
            if (_linkAnchor == null)
            {
                _linkAnchor = Hierarchy.FindChildTransformByName(_charController.model.transform, _wagonLinkNodeName);
            }

            return _linkAnchor; 
        }
    }

    void Awake()
    {
        _charController = Instantiate(PrefabBankChar.Instance.GetMountedEscortPrefab()) as CharController;
        Wagon wagon = (Wagon)Instantiate(PrefabBankChar.Instance.GetEscortPrefab());
        wagon.Setup(this, _charController);
    }

    public void Init(IngameModeEscort ime)
    {
        _ingameModeEscort = ime;

        _state = State.Going;

        _charController.transform.position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(_ingameModeEscort.StartX + 1, 0.3f);
        _charController.RegisterCharControllerListener(this);

        // La i riga evita i voltamenti prima dell'inizio missione
        _charController.GetComponent<EscortPosition>().direction = 1f;

        _charController.StopAndLookToDirection(-1);
        _charController.modelContainer.SetVirtualZ(_virtualZ);

    }

    void Update()
    {
        switch (_state)
        {
            case State.Going:
                if (Distance.X(_charController.transform.position, _ingameModeEscort.endX) < 1.5f)
                {
                    _ingameModeEscort.ObjectToEscortArrived();
                    // Leaving Going here keeps ObjectToEscortArrived from firing again on later
                    // frames.
                    _state = State.Arrived;
                }
                break;

            case State.Arrived:
            case State.Destroyed:
                break;
        }
    }

    public void NotifyDeath(CharController enemy)
    {
        _state = State.Destroyed;
        _ingameModeEscort.ObjectToEscortDestroyed();
    }

    /// <summary>
    /// Required by ICharControllerListener. Kills by the escorted character need no handling here.
    /// </summary>
    public void NotifyKill(CharController charKilled)
    {
    }
}
