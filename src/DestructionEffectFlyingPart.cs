/*
 * Launches a part as a physics body. Awake adds a collider and a kinematic rigidbody. StartEffect
 * makes the body dynamic, throws it with random speed, angle and spin, and destroys it after
 * _timeToDestroyPart. SkipEffect destroys it at once.
 */
using UnityEngine;

public class DestructionEffectFlyingPart : DestructionEffect
{
    public float _minimumLaunchVelocity = 1.0f;
    public float _maximumLaunchVelocity = 2.0f;
    public float _minimumLaunchAngle = 105.0f;
    public float _maximumLaunchAngle = 150.0f;
    public float _angularVelocityRange = 5.0f;
    public float _timeToDestroyPart = 5.0f;

    public void Awake()
    {
        gameObject.AddComponent<BoxCollider>();
        gameObject.AddComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        // These constraints keep the part in its z plane, rotating only about z.
        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
    }

    public override void StartEffect()
    {
        rigidbody.isKinematic = false;
        float velocity = Random.Range(_minimumLaunchVelocity, _maximumLaunchVelocity);
        // Example: with the default 105–150 degree range the part flies up and to the left. 120°
        // at speed 2 gives a velocity of about (-1, 1.73, 0).
        float angle = Random.Range(_minimumLaunchAngle, _maximumLaunchAngle) * Mathf.Deg2Rad;
        Vector3 vector = velocity * (new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0));
        rigidbody.velocity = vector;
        // Spin is picked uniformly between -_angularVelocityRange and +_angularVelocityRange about
        // z.
        rigidbody.angularVelocity = new Vector3(0, 0, _angularVelocityRange * Random.Range(-1f, 1f));
        Destroy(gameObject, _timeToDestroyPart);
    }

    public override void SkipEffect()
    {
        Destroy(gameObject);
    }

}
