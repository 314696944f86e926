/*
 * Component with no behaviour that stores one assigned GameObject reference.
 */
using UnityEngine;

public class BuildingFloor : MonoBehaviour
{
	public GameObject upgradeButtonHook;
}
