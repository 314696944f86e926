/*
 * Serializable lookup tables that find buff status icons and buff sound effects by type, each
 * returning the first match. A missing icon logs an error and returns null, while a missing sound
 * returns null without logging.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabBankBuffsParticles
{
	public StatusFeedbackIcon[] _statusFeedback;
	public BuffSFX[] _SFXFeedback;
	
	public StatusFeedbackIcon GetEffectPrefab(SkillType type)
	{
		StatusFeedbackIcon _icon = Array.Find(_statusFeedback, obj => obj._type == type);
		
		if(_icon != null)
		{
			return _icon;
		}
		Debug.LogError("Missing Prefab: " + type);
		return null;
	}
	
	public BuffSFX GetSFXAudioClip(EffectType type)
	{
		BuffSFX _SFX = Array.Find(_SFXFeedback, obj => obj._effect == type);
		
		if(_SFX != null)
		{
			return _SFX;
		}
		
		return null;
	}
}

[Serializable]
public class BuffSFX
{
	public AudioClip _sfx;
	public float _volume;
	public EffectType _effect;
}
