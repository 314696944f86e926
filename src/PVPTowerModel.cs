/*
 * Holds the destruction-effect parts of one tower level model.
 */
using UnityEngine;

public class PVPTowerModel : MonoBehaviour 
{
	public DestructionEffect[] parts;
}
