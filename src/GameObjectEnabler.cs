/*
 * Sets the target's recursive active state to the configured flag on Awake, and again whenever a
 * frame finds it different.
 */
using UnityEngine;

public class GameObjectEnabler : MonoBehaviour {
    public GameObject _targetGO;
    public bool _enableGO;

    private void Awake() {
        _targetGO.SetActiveRecursively(_enableGO);
    }

    private void Update() {
        if (_targetGO.active == _enableGO)
            return;
        _targetGO.SetActiveRecursively(_enableGO);
    }
}
