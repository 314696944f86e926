/*
 * Launched hazard that stuns characters it touches. Between launches it is parked far away with
 * its collider off. Launch mirrors it by direction, moves it to the origin point, enables the
 * collider and plays its animation. Each frame, Update keeps the sphere collider centred on the
 * animated child car, and hides the hazard once the animation stops. Triggers stun only characters
 * on the opposite side from owner.
 */
using UnityEngine;

public class Minecar : MonoBehaviour
{
    private Animation myAnimation;
    private Vector3 originPoint;
    private Transform car;
    private bool hidden;
    private Collider col;

    public CharController owner;
    public float multiplier;
    public float stunTime;

    public float damageProgressionPercentage;

    void Start()
    {
        myAnimation = gameObject.GetComponentInChildren<Animation>();
        car = transform.GetChild(0);
        hidden = true;
        // Update casts this to SphereCollider, so the object's collider is expected to be one.
        col = collider;
        col.transform.position = new Vector3(col.transform.position.x, col.transform.position.y, 0f);
        Hide();
    }

    public void Setup(float multiplier, float stunTime, float damageProgressionPercentage, Transform origin)
    {
        this.multiplier = multiplier;
        this.stunTime = stunTime;
        this.damageProgressionPercentage = damageProgressionPercentage;
        // Only the origin's position at the time of this call is kept, so the car launches from
        // wherever origin stood when Setup ran.
        originPoint = origin.position;
    }

    public bool IsActive
    {
        get
        {
            return !hidden;
        }
    }
    void Update()
    {
        if (!myAnimation.isPlaying && !hidden)
        {
            Hide();
        }
        else
        {

            (col as SphereCollider).center = new Vector3(car.localPosition.x, car.localPosition.y, 0);
        }
    }

    public void SetOriginPoint(Vector3 point)
    {
        originPoint = point;
    }

    void Reset()
    {
        // Each launch restarts from originPoint, with the child car back at its local zero.
        transform.position = originPoint;
        car.transform.localPosition = Vector3.zero;
        col.enabled = false;
        hidden = true;
    }

    public void Launch(float direction)
    {
        // Direction ±1 gives an x scale of ±2, which mirrors the animated path toward the facing
        // side.
        transform.localScale = new Vector3(direction * 2, 2, 2);
        Reset();
        hidden = false;
        col.enabled = true;
        myAnimation.Play();
    }

    void Hide()
    {
        col.enabled = false;
        hidden = true;
        // Parks the car at (1000, 1000) so it stays out of play while hidden.
        transform.position = new Vector3(1000, 1000, 0);
    }

    void TestCollision(CharController ch)
    {
        // Stuns only when ch and owner differ in isEnemy, so allies of the owner pass through.
        if ((ch.isEnemy && !owner.isEnemy) || (!ch.isEnemy && owner.isEnemy))
            ch.Stun(stunTime);
    }

    void OnTriggerEnter(Collider c)
    {
        CharController ch = c.GetComponent<CharController>();
        if (ch != null)
            TestCollision(ch);
    }
}
