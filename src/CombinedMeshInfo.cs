/*
 * Stores on a GameObject the index spans, each with its category and equip slot.
 */
using UnityEngine;

public class CombinedMeshInfo : MonoBehaviour
{
  public IndexRangeDescription[] indexRanges;
}
