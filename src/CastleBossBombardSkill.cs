/*
 * Boss skill that drops a row of missiles from above across a span centred on the target's x. Use
 * records the target x, prepares the camera references and fills xPositions. It then hooks
 * DrawTargets to the cast start and ShootProjectiles to the use start before handing over to the
 * base skill. During the cast, DrawTargets places a ground marker at each x and makes the camera
 * follow the markers instead of enemies. When the use starts, one missile is spawned per x at
 * fixed intervals, and camera control is released after the last one. Both coroutines read the
 * shared xPositions and cameraControlParams, so SetupCameraControl and
 * CalculateProjectilePositions must run before either callback fires.
 */
using System.Collections;
using UnityEngine;

public class CastleBossBombardSkill : CompleteCastSkill
{
    /// <summary>
    /// Holds the camera controller and team fetched from LevelManager on each use;
    /// Start/EndCameraControl dereference controller, so SetupCameraControl must run first.
    /// </summary>
    class CameraSpecialProcedureParams
    {
        public CameraController controller;
        public TeamController team;
        public bool runProcedure;
        public bool targetX0;
    }

    public float colliderRadius;
   
    private float xTarget;

    public int _numProjectiles = 10;

    float[] xPositions;

    public float projectileTimeInterval = 0.3f;

    public float rainRadius = 3f;

    bool reverse;

    private Ammunition quiver;

    public VisualEffect groundTarget;

    private CameraSpecialProcedureParams cameraControlParams;

    //altura do cara lá em cima
    float height = 4f;

    public RainMode rainMode;

    // Use this for initialization
    void Start()
    {
        Vector3 weaponAngle = this.transform.rotation.eulerAngles;
        // Built once in Start; every missile takes a random image from this ammunition.
        quiver = new Ammunition(owner, colliderRadius, weaponAngle, this.transform.localScale, true, this.GetComponent<AmmoList>());
    }

    void SetupCameraControl()
    {
        cameraControlParams = new CameraSpecialProcedureParams();
        cameraControlParams.controller = LevelManager.GetInstance().camController;
        cameraControlParams.team = LevelManager.GetInstance().team;
        cameraControlParams.runProcedure = false;
        cameraControlParams.targetX0 = false;
    }

    void StartCameraControl()
    {
        cameraControlParams.controller.SetToIgnoreEnemies(true);
    }

    void EndCameraControl()
    {
        cameraControlParams.controller.SetToIgnoreEnemies(false);
        cameraControlParams.controller.ClearInterestList();
    }

    /// <summary>
    /// Does nothing and returns false while on cooldown or when the owner is dead. Without a
    /// current target, xTarget keeps its previous value, which starts at 0.
    /// </summary>
    public override bool Use()
    {
        if (!onCooldown && !owner.IsDead())
        {
            if (owner.mind.Target != null)
            {
                SetTargetX(owner.mind.Target.X);
            }
            SetupCameraControl();
            // xPositions is filled here, before the callbacks that iterate it are assigned and the
            // skill starts.
            CalculateProjectilePositions();
            OnUseStart = ShootProjectiles;
            OnCastStart = DrawTargets;
            Setup(2f, 5f, 3f, true);
            return base.Use();
        }
        return false;
    }

    void Run()
    {
        ShootProjectiles();
    }

    void ShootProjectiles()
    {
        StartCoroutine(ShootProjectilesCoroutine());
    }

    IEnumerator ShootProjectilesCoroutine()
    {
        IsUsingSkill = true;
        // Missiles start at the fixed height 4 with zero initial velocity, and only x changes per
        // shot.
        Vector3 initialPos = new Vector3(0, height, 0);
        Vector3 speed = new Vector3(0, 0, 0);
        float radiusExplosion = 1f;
        float knockbackForce = 1f;
        float knockbackTime = 1f;
        float flightTime = 4;

        foreach (var posX in xPositions)
        {
            initialPos.x = posX;
            Transform weaponTip = Hierarchy.FindChildTransformByName(this.gameObject.transform, "Boss_Canhao");

            ExplosiveProjectile.GenerateMissile(
                 owner,
                 radiusExplosion,
                 initialPos,
                 speed,
                 quiver.getRandomImg(),
                 PrefabBank.Instance.particles.cannoneerBombardTarget,
                 this.DamageMultiplier,
                 knockbackForce,
                 knockbackTime,
                 null,
                 flightTime,
                 true,
                 weaponTip: weaponTip
                 );
            
            // With the defaults, 10 missiles spaced 0.3 s apart take about 3 s to fire.
            yield return new WaitForSeconds(projectileTimeInterval);
        }

        // Runs after the last wait, giving enemy tracking back to the camera and dropping the
        // markers registered by DrawTargetsCoroutine.
        EndCameraControl();

        IsUsingSkill = false;
    }

    void DrawTargets()
    {
        StartCameraControl();
        StartCoroutine(DrawTargetsCoroutine());
    }

    IEnumerator DrawTargetsCoroutine()
    {
        foreach (var posX in xPositions)
        {
            // Each marker sits 0.5 above the terrain at its x and lasts CastTime. Markers appear
            // in the same order and at the same interval as the later missiles.
            Vector3 particlePosition = new Vector3(posX, LevelManager.GetInstance().terrain.GetYAtX(posX) + 0.5f, 0);
            GameObject go = VisualEffectsUtil.CreateVFXOnPosition(groundTarget, particlePosition, CastTime).gameObject;
            // Registers the marker as a camera interest 2 units wide, so the view keeps the impact
            // zone in frame while enemies are ignored.
            cameraControlParams.controller.RegisterInterestObject(go.transform, new Bounds(go.transform.position, new Vector3(2.0f, 0.0f, 0.0f)), true);
            yield return new WaitForSeconds(projectileTimeInterval);
        }
    }

    public void SetTargetX(float x)
    {
        this.xTarget = x;
    }

    /// <summary>
    /// Spreads _numProjectiles x values over rainRadius around xTarget. Modes ordered before
    /// rainModeLeftRight use one sweep; the others split into two sweeps of (int)(n/2). With
    /// defaults n=10, r=3 and a single sweep, delta=0.3 gives xTarget-1.5, -1.2 … +1.2. Right modes
    /// start at +1.5 and step by -0.3. In split modes, delta=0.6 for five points. rainModeLeftRight
    /// then sweeps the second half back down from +1.5, and rainModeRightLeft sweeps it up from
    /// -1.5. For an odd n such as 7, the second sweep gets the extra point: -1.5, -0.5, 0.5, 1.5.
    /// </summary>
    private void CalculateProjectilePositions()
    {
        xPositions = new float[_numProjectiles];
        if (rainMode == RainMode.rainModeRight || rainMode == RainMode.rainModeRightLeft)
        {
            reverse = true;
        }
        else
        {
            reverse = false;
        }
        float lStart = -rainRadius / 2;
        int numberOfProjectiles = (int)(rainMode < RainMode.rainModeLeftRight ? _numProjectiles : _numProjectiles / 2.0F);


        if (reverse)
        {
            lStart *= -1;
        }

        float lEnd = -lStart;
        float delta = (lEnd - lStart) / numberOfProjectiles;

        for (int i = 0; i < numberOfProjectiles; i++) //distribui igual a distância entre os pontos
            xPositions[i] = xTarget + lStart + (i * delta);


        if (numberOfProjectiles < _numProjectiles)
        {
            // Recomputed only for the second half, independent of the first half's reverse value.
            reverse = rainMode == RainMode.rainModeLeftRight; // se modo totalmente invertido inverte o lado que vai crescendo
            lStart = -rainRadius / 2;


            if (reverse)
                lStart *= -1;

            lEnd = -lStart;
            delta = (lEnd - lStart) / numberOfProjectiles;
            for (int i = numberOfProjectiles; i < _numProjectiles; i++) //distribui igual a distância entre os pontos
                xPositions[i] = xTarget + lStart + (i - numberOfProjectiles) * delta;
        }


    }

}
