/*
 * Asset that holds a CharInformation and returns that same instance when built.
 */
using UnityEngine;

public class AssetCharInformation: ScriptableObject
{
	public CharInformation charInformation;
	
	public CharInformation BuildCharInformation()
	{
		return charInformation;
	}
}
