using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Quality settings will be changed accorded to the current graphic quality.
/// Settings those are manually changeable with similar names, will automatically called their Set function
/// Settings those are only read, will be set directly
/// </summary>

public static class GfxQualitySettings
{
	/// <summary>
	/// Bit flags for the qualities; Extreme has no flag and GetQualitySetFromQuality maps it to
	/// None.
	/// </summary>
	[Flags]
	public enum GfxQualitySet 
	{
		None	=  0,
		Low 	=  1 << 0,
		Medium 	=  1 << 1,
		High 	=  1 << 2,
		Best	=  1 << 3,
	}
	
	public enum GfxQuality
	{
		Low,
		Optimized = Low,
		Medium,
		High,
		Best,
		Extreme
	}
	
	/// <summary>
	/// Lets the editor show the set as checkboxes; an implicit cast turns it into the flags, e.g.
	/// low and high checked gives 0b0101.
	/// </summary>
	[Serializable]
	public class GfxQualitySetWrapper
	{
		public bool _low;
		public bool _medium;
		public bool _high;
		public bool _best;
		
		public static implicit operator GfxQualitySet(GfxQualitySetWrapper wrapper)
		{
			GfxQualitySet set = GfxQualitySet.None;
			
			if (wrapper._low)
				set |= GfxQualitySet.Low;
			
			if (wrapper._medium)
				set |= GfxQualitySet.Medium;
			
			if (wrapper._high)
				set |= GfxQualitySet.High;
			
			if (wrapper._best)
				set |= GfxQualitySet.Best;
			
			return set;
		}
	}
	
	public static GfxQualitySet GetQualitySetFromQuality(GfxQuality quality)
	{
		switch (quality)
		{
		case GfxQuality.Low:
			return GfxQualitySet.Low;
		case GfxQuality.Medium:
			return GfxQualitySet.Medium;
		case GfxQuality.High:
			return GfxQualitySet.High;
		case GfxQuality.Best:
			return GfxQualitySet.Best;
		default:
			return GfxQualitySet.None;
		}
	}
	
    //---------------------------------------
    // Quality Listeners
	//---------------------------------------
	
	///< Active quality
	static GfxQuality _quality = GfxQuality.Best;
	
	///< GfxQualitySettings Listeners container
	static List<IGfxQualityListener> _listeners = new List<IGfxQualityListener>();
	
	///< Quality Accessor, accesses the active values
	public static GfxQuality Quality
	{
		// Listeners are notified even when the value does not change.
		set{	_quality = value; NotifyListeners(); }
		get{	return _quality; }
	}
	
    //---------------------------------------
	public static void ClearListeners()
	{
		_listeners.Clear();
	}
    //---------------------------------------
	public static void RegisterGfxQualityListener(IGfxQualityListener listener)
	{
		_listeners.Add(listener);
		// New listeners are brought in line with the current quality right away, so the order they
		// are created in does not matter.
		listener.ChangeGfxQuality( Quality );
	}
    //---------------------------------------
	public static void UnRegisterGfxQualityListener(IGfxQualityListener listener)
	{
		_listeners.Remove(listener);
	}
    //---------------------------------------
    // Private static functions
	//---------------------------------------
	static void NotifyListeners()
	{
		// The list must not change during this loop, or enumeration throws; a listener that
		// registers or unregisters while handling the change breaks it.
		foreach (IGfxQualityListener listener in _listeners)
				listener.ChangeGfxQuality(Quality);
	}
}
