/*
 * Animates a floating battle number. One of the Setup methods sets the text, colour and per-kind
 * scale factors, and CommonSetup then places the number above the target and starts the timer.
 * Update moves it along a falling arc, shrinks it over its life, and deactivates it, along with
 * any critical icon, when the timer runs out. Update reads values that only Setup sets, so a Setup
 * method must be called on each reuse.
 */
using UnityEngine;

public class JumpingNumber : MonoBehaviour
{
    /// <summary>
    /// Base life of 0.8 seconds. The size formula divides by 1.6, which is twice this value.
    /// </summary>
    private const float lifeTime = 1.6f / 2;
    private const float startY = 0.45f;
    private const float maxVX = 0.3f;

    private const float accY = -2.0f;
    private const float startingVY = 0.9f;
    private const float vZ = 0.01f;

    /// <summary>
    /// Velocity in world units per second. vX is random for each number, and vY falls under accY.
    /// </summary>
    private float vX, vY;

    private float deathTime;

    private SpriteText text;
    public float maxSize = 0.16f;

    private GameObject _icon;

    /// <summary>
    /// Per-kind multipliers. Critical hits live twice as long, fall half as fast and are 1.3 times
    /// larger.
    /// </summary>
    private float _scalarLifeTime = 1.0f;
    private float _scalarVelocity = 1.0f;
    private float _scalarSize = 1.0f;

    public static bool featureEnabled = true;

    void Awake()
    {
        text = gameObject.GetComponent<SpriteText>();
    }

    public void SetupDamage(int damage, Transform target)
    {
        _icon = null;

        _scalarLifeTime = 1.0f;
        _scalarVelocity = 1.0f;
        _scalarSize = 1.0f;

        text.SetColor(BattleColorPalette.jumpingNumberDamage);
        text.Text = damage.ToString();

        CommonSetup(target);
    }

    public void SetupDamageCritical(int damage, Transform target)
    {
        // Critical hits take an icon from the object pool. The icon is deactivated together with
        // the number when it expires.
        _icon = ObjectPool.instance.Create(PrefabBank.Instance.criticalIcon);

        _scalarLifeTime = 2.0f;
        _scalarVelocity = 0.5f;
        _scalarSize = 1.3f;

        text.SetColor(BattleColorPalette.jumpingNumberCritical);
        text.Text = damage.ToString();

        CommonSetup(target);
    }

    public void SetupHealing(int heal, Transform target)
    {
        _icon = null;

        _scalarLifeTime = 1.0f;
        _scalarVelocity = 1.0f;
        _scalarSize = 1.0f;

        text.SetColor(BattleColorPalette.jumpingNumberHealing);
        text.Text = heal.ToString();

        CommonSetup(target);
    }

    public void SetupEvade(Transform target)
    {
        _icon = null;

        _scalarLifeTime = 1.0f;
        _scalarVelocity = 1.0f;
        _scalarSize = 1.2f;

        text.SetColor(BattleColorPalette.jumpingNumberDamage);
        text.Text = "MISS";

        CommonSetup(target);
    }

    private void CommonSetup(Transform target)
    {
        // Normal numbers live 0.8 s and critical ones 1.6 s.
        deathTime = lifeTime * _scalarLifeTime;
        vY = startingVY;
        vX = Random.Range(-maxVX, maxVX);

        // Starts 0.45 above the target at z -30 and drifts by vZ each second.
        transform.position = new Vector3(target.position.x, target.position.y + startY, -30);

        UpdateIconSizeAndPosition(GetSize);

        if (_icon != null)
        {
            _icon.GetComponentInChildren<InOutAnimation>().PlayInAnimation(0.0f);
        }
    }

    void Update()
    {
        deathTime -= Time.deltaTime;
        if (deathTime < 0)
        {
            gameObject.SetActiveRecursively(false);

            if (_icon != null)
            {
                _icon.SetActiveRecursively(false);
            }

            _icon = null;
        }
        else
        {
            // With vY starting at 0.9 and accY at -2, a normal number peaks after 0.45 s. A
            // critical one has half the acceleration and peaks after 0.9 s.
            vY += accY * _scalarVelocity * Time.deltaTime;
            transform.position += Time.deltaTime * new Vector3(vX, vY, vZ);

            var size = GetSize;

            text.SetCharacterSize(size);

            UpdateIconSizeAndPosition(size);
        }
    }

    void UpdateIconSizeAndPosition(float size)
    {
        if (_icon != null)
        {
            var ss = _icon.GetComponentInChildren<SimpleSprite>();
            ss.SetSize(size * 1.3f, size * 1.3f);
            // Places the icon to the left of the number, offset by half the text width plus half
            // the icon width.
            _icon.transform.position = transform.position - new Vector3(text.TotalWidth / 2 + ss.width / 2, 0, 0);
        }
    }

    float GetSize
    {
        get
        {
            // Shrinks linearly as deathTime falls. A normal number goes from 0.16 to 0.08; a
            // critical one goes from 1.3 × 0.16 × 1.5 ≈ 0.31 to about 0.10.
            return _scalarSize * maxSize * ((lifeTime + deathTime) / 1.6f);
        }
    }
}
