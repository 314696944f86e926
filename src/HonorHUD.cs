/*
 * Waits frame by frame for the central cache to load, then shows the player's honor once.
 */
using UnityEngine;
using System.Collections;

public class HonorHUD : MonoBehaviour
{
    public SpriteText honorLabel;

    private IEnumerator Start()
    {
        while (!CentralCache.HasLoaded())
        {
            yield return null;
        }

        honorLabel.Text = CachePVP.GetPlayerHonor().ToString();
    }
}
