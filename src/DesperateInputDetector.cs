/*
 * Records the times of Fire1 clicks that hit an enemy hitbox, and Update drops any older than five
 * seconds. IsPlayerDesperate is true once five such clicks remain in that window, so Update must
 * run every frame to keep the count current.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class DesperateInputDetector {

    const float COUNT_TO_WARN = 5;
    const float TIME_SPAN = 5;
    const int ENEMY_HITBOXES_MASK = 1 << 19;
    private Queue<float> inputTimes;

    public DesperateInputDetector() {
        inputTimes = new Queue<float>();
    }

    public void Update() {
        if (Input.GetButtonDown("Fire1") && HitSomeEnemy(Input.mousePosition)) {
            inputTimes.Enqueue(Time.time);
        }
        while (inputTimes.Count > 0 && inputTimes.Peek() < Time.time - TIME_SPAN) {
            inputTimes.Dequeue();
        }
    }

    private bool HitSomeEnemy(Vector3 screenPosition) {
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        RaycastHit hit;
        bool success = Physics.Raycast(ray, out hit, float.MaxValue, ENEMY_HITBOXES_MASK);
        // Only counts a hit when the collider's parent has an Enemy component.
        return success && hit.transform.parent != null && hit.transform.parent.GetComponent<Enemy>() != null;
    }

    public bool IsPlayerDesperate() {
        return inputTimes.Count >= COUNT_TO_WARN;
    }

}
