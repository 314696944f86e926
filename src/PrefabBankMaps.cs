/*
 * Serializable pairs linking an enemy type or portrait face to its prefab.
 */
using UnityEngine;

[System.Serializable]
public class EnemyTypeToPrefabMapping {
    public EnemyCharType type;
    public GameObject prefab;
}

[System.Serializable]
public class DialogPortrait {
    public PortraitFace type;
    public GameObject prefab;
}
