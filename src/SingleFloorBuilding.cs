/*
 * A Building subtype that adds nothing of its own.
 */
using UnityEngine;

public class SingleFloorBuilding : Building
{
}
