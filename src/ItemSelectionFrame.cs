/*
 * Pulses its own x and y scale between 0.94 and 1.06, about once every 0.9 seconds, and exposes
 * the most recently awakened instance through a static property that OnDestroy clears.
 */
using UnityEngine;

public class ItemSelectionFrame : MonoBehaviour {
    /// <summary>
    /// Singleton
    /// </summary>
    static ItemSelectionFrame instance = null;
    public static ItemSelectionFrame Instance {
        get {
            return instance;
        }
    }

    void Awake() {
        instance = this;
    }

    void OnDestroy() {
        instance = null;
    }

    void Update() {
        float timer = Mathf.Cos(Time.time * 7f) * 0.06f;
        transform.localScale = new Vector3(1f + timer, 1f + timer, 1f);
    }
}
