/*
 * Receives the new graphics quality level whenever it is changed.
 */
using UnityEngine;

public interface IGfxQualityListener {
    void ChangeGfxQuality(GfxQualitySettings.GfxQuality quality);
}
