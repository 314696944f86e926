/*
 * Declares per-stage weather layer settings, each pairing a layer with an integer position and a
 * disposition, serialized for the inspector.
 */
using System;
using io.fabrica.visualfx.particles;
using UnityEngine;


[Serializable]
public class WeatherLayerConfig
{
	public Layer layer;
	public int layerPosition;
	public LayerDisposition layerDisposition;
}


public class WeatherEffects : MonoBehaviour
{
	public WeatherLayerConfig[] stageLayerConfigs;
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
}
