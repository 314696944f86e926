/*
 * Ties the PVP castle's gate health to its archer towers. Start reads the mode descriptor and sets
 * up the garrison and the gate. Update destroys towers from the highest index down as the gate's
 * life fraction crosses equal steps. Between steps it reports the current tower's share of its
 * step.
 */
using UnityEngine;

public class PVPCastleRoot : MonoBehaviour
{
    public const float _xDisplacement = 15;

    public GateTargetable _gateTargetable;
    public Transform _contentsTransform;
    public ArcherGarrisonManager _archerGarrisonManager;

    private int _towerCount;
    private int _towersAlive;


    private int _archerCount;

    void Start()
    {
        var mode = ((IngameModePVPCastleDescriptor)LevelManager.GetInstance().modeDescriptor);

        _archerGarrisonManager.Init(mode);

        _contentsTransform.position = Vector3.right * _xDisplacement;
        
        if(_gateTargetable == null)
            _gateTargetable = (GateTargetable)FindObjectOfType(typeof(GateTargetable));
        
        _gateTargetable.Setup(mode.gateHp,mode.totalHp, true, mode.level);

        this._archerCount = mode.archerCount;
        this._towerCount = mode.towerCount;
        _towersAlive = _towerCount;
    }

    void Update()
    {
        float gateLife = _gateTargetable.GetLifePercentage();

        // With 4 towers all alive the step is 0.75. Gate life 0.9 gives tower 3 a life of (0.9 -
        // 0.75) * 4 = 0.6. At 0.75 or below, tower 3 is destroyed and the next step becomes 0.5.
        // At most one tower falls per frame.
        float checkpoint = (_towersAlive - 1f)/_towerCount;
        
        if (gateLife <= checkpoint)
        {
            _towersAlive--;
            _archerGarrisonManager.DestroyTower(_towersAlive);
        }
        else if (_towersAlive > 0)
        {
            float percentage = (gateLife - checkpoint) * _towerCount;

            _archerGarrisonManager.UpdateTowerLife(_towersAlive - 1, percentage);
        }
    }

    public int GetArchersCount()
    {
        return _archerCount;
    }

    public int GetArchersAlive()
    {
        int hardcodedArchersPerTower = 3;
        int archersMaxCastlePart = Mathf.Max(_towerCount * hardcodedArchersPerTower, 0);
        int archersInnerCastlePart = Mathf.Max(_towersAlive * hardcodedArchersPerTower, 0);

        // Counts three archers per living tower, capped by the mode's archer count. With 2 of 4
        // towers alive and 10 archers, this gives 6.
        return Mathf.Clamp(Mathf.Clamp(archersInnerCastlePart, 0, archersMaxCastlePart), 0, _archerCount);
    }
}
