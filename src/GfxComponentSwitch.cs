/*
 * Enables or disables chosen scripts to match the graphics quality kept by GfxQualitySettings.
 * Registering in Awake applies the current quality at once, and each later change to
 * GfxQualitySettings.Quality runs ChangeGfxQuality again.
 */
using UnityEngine;
using System;

public class GfxComponentSwitch : MonoBehaviour, IGfxQualityListener
{
	[Serializable]
	public class ComponentQuallity
	{
		public string name;
		public MonoBehaviour _componentScript;
		public GfxQualitySettings.GfxQuality[] _enabledOnQuality;
		
		public MonoBehaviour ComponentScript
		{
			get { return _componentScript;}
		}
		public GfxQualitySettings.GfxQuality[] EnabledOnQuality
		{
			get { return _enabledOnQuality;}
		}
	}
	public ComponentQuallity[] _componentList;

	//---------------------------------------
	// Constructor
	//---------------------------------------
	public void Awake()
	{		
		GfxQualitySettings.RegisterGfxQualityListener(this);
	}

	public void OnDestroy()
	{
		// Unregistering stops the static listener list from calling into this destroyed component.
		GfxQualitySettings.UnRegisterGfxQualityListener(this);
	}

	//---------------------------------------
	// GfxQuality	IGfxQualityListener
	//---------------------------------------
	public void ChangeGfxQuality(GfxQualitySettings.GfxQuality quality)
	{
		// Each script is switched off first, so it ends enabled only if the new quality appears in
		// its list, and an empty list keeps it off.
		foreach (ComponentQuallity comp in _componentList)
		{
			// disable the component
			comp.ComponentScript.enabled = false;
			// enable it if its found
			foreach (GfxQualitySettings.GfxQuality comp_quall in comp.EnabledOnQuality)
			{
				if (quality == comp_quall)
				{
					comp.ComponentScript.enabled = true;
				}
			}
		}
	}
}
