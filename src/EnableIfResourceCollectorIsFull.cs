/*
 * Each frame, and at once on enable, passes whether the chosen currency's collector is full to
 * Hierarchy.EnsureGameObjectActivity for the target.
 */
using UnityEngine;

public class EnableIfResourceCollectorIsFull : MonoBehaviour {
    public GameObject _target;
    public Currency _currency;
    
    private void OnEnable() {
        Update();
    }
    
    private void Update() {
	bool v = CacheTeamInfo.IsCollectorFull(_currency);
	Hierarchy.EnsureGameObjectActivity(_target, v);
    }
}
