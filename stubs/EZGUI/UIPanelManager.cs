// Stand-in for EZ GUI (UIPanelManager): the game uses only its helper that puts an object tree on one layer.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
    public static void SetLayerRecursively(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }
}
