/*
 * Destroys listed GameObjects when the graphics quality matches one in their _disabledOnQuality
 * list. Registering in Awake checks the current quality at once, and each later change checks
 * again.
 */
using UnityEngine;
using System;

public class GfxObjectSwitch : MonoBehaviour, IGfxQualityListener
{
	[Serializable]
	public class ObjectQuallity
	{
		public string name;
		public GameObject _object;
		public GfxQualitySettings.GfxQuality[] _disabledOnQuality;
		
		public GameObject GO
		{
			get { return _object;}
		}
		public GfxQualitySettings.GfxQuality[] DisabledOnQuality
		{
			get { return _disabledOnQuality;}
		}
	}
	public ObjectQuallity[] _objectList;

	//---------------------------------------
	// Constructor
	//---------------------------------------
	public void Awake()
	{		
		GfxQualitySettings.RegisterGfxQualityListener(this);
	}

	public void OnDestroy()
	{
		GfxQualitySettings.UnRegisterGfxQualityListener(this);
	}

	//---------------------------------------
	// GfxQuality	IGfxQualityListener
	//---------------------------------------
	public void ChangeGfxQuality(GfxQualitySettings.GfxQuality quality)
	{
		foreach (ObjectQuallity objQuall in _objectList)
		{
			foreach (GfxQualitySettings.GfxQuality objQuallity in objQuall.DisabledOnQuality)
			{
				if (quality == objQuallity)
				{
					// Destroy is not undone by a later quality change, so a removed object stays
					// gone even if the quality rises again.
					Destroy(objQuall.GO);
				}
			}
		}
	}
}
