/*
 * Runs a one-shot bombardment effect over a map object as a coroutine. A projectile falls from 10
 * units above the target, its trail stops on arrival, and an impact effect plays for one second.
 * Then this object destroys itself. The caller must start Play with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class BombardAnimation : MonoBehaviour
{
    public GameObject projectilePrefab;
    public GameObject impactPrefab;

    public AudioClip projectileSound;

    public IEnumerator Play(UpperLayerObject ulo)
    {
        transform.rotation = Camera.main.transform.rotation;

        float startHeight = 10;
        float accelerationY = 14;
        Vector3 target = ulo.transform.position + (0.5f * Vector3.up);
        float height = startHeight;

        GameObject projectileObject = Instantiate(projectilePrefab, target + height * Vector3.up, Quaternion.identity) as GameObject;
        Hierarchy.Hang(this, projectileObject);
        projectileObject.transform.localPosition += Vector3.back * 2;

        SoundManager.Instance.PlaySoundEffect(projectileSound);

        // Speed starts at 14 and grows by 4 per second, so the 10-unit fall takes about 0.65 s (10
        // = 14t + 2t²).
        while (height > 0)
        {
            yield return null;
            projectileObject.transform.position = target + height * Vector3.up;
            accelerationY += 4 * Time.deltaTime;
            height -= accelerationY * Time.deltaTime;

        }
        projectileObject.transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        Destroy(projectileObject, 2);

        GameObject impactObject = Instantiate(impactPrefab, target, Quaternion.identity) as GameObject;
        Hierarchy.Hang(this, impactObject);
        impactObject.transform.localPosition += Vector3.back * 2;
        yield return new WaitForSeconds(1);
        Destroy(impactObject);

        Destroy(gameObject);
    }
}
