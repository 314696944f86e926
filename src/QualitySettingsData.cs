/*
 * Asset holding a list of string ids for each graphics quality, plus a fallback quality. The
 * properties hand out the serialized arrays themselves, not copies.
 */
using System;
using UnityEngine;

public class QualitySettingsData : ScriptableObject 
{
	[Serializable]
	public class QualityCfg
	{
		public GfxQualitySettings.GfxQuality _quality;
		public string[] _ids;
		public GfxQualitySettings.GfxQuality Quality { get { return _quality; } }
		public string[] Ids		 { get { return _ids; } }
	}
	
	public QualityCfg[] _qualityCfg;
	public QualityCfg[] QualityConfig   { get { return _qualityCfg; } }
	
	public GfxQualitySettings.GfxQuality _fallback;
	public GfxQualitySettings.GfxQuality Fallback   { get { return _fallback; } }
}
