/*
 * Serializable, inspector-editable settings for the ragdolls thrown when a tower falls: the root
 * force range on X and Y, the magnitudes of the random per-part force and torque, a fixed Z
 * position, and the ragdoll's lifetime in seconds.
 */
using System;

[Serializable]
public class ArcherRagdollLaunchParameters
{
	public float _zPosition;
	/// <summary>
	/// The defaults push the root toward negative X (-100 to -75) and upward (200 to 250).
	/// </summary>
	public float _rootForceMinimumX = -100f;
	public float _rootForceMaximumX = -75f;
	public float _rootForceMinimumY = 200f;
	public float _rootForceMaximumY = 250f;
	public float _partsForce = 25f;
	public float _partsTorque = 500f;
	public float _ragdollDuration = 3f;
	
	public float RootForceMinimumX
	{
		get
		{
			return _rootForceMinimumX;
		}
	}
	
	public float RootForceMaximumX
	{
		get
		{
			return _rootForceMaximumX;
		}
	}

	public float RootForceMinimumY
	{
		get
		{
			return _rootForceMinimumY;
		}
	}
	
	public float RootForceMaximumY
	{
		get
		{
			return _rootForceMaximumY;
		}
	}
	
	public float PartsForce
	{
		get
		{
			return _partsForce;
		}
	}
	
	public float PartsTorque
	{
		get
		{
			return _partsTorque;
		}
	}
	
	public float ZPosition
	{
		get
		{
			return _zPosition;
		}
	}
	
	public float RagdollDuration
	{
		get
		{
			return _ragdollDuration;
		}
	}
}
