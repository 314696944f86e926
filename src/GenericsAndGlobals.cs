/*
 * Plain Unity-serializable data holders: a list of enemy groups, and a layer with an index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyGroups
{
	public List<EnemyGroup> descriptors;
}

[System.Serializable]
public class ExtraLayer {
  public Layer layer;
  public int insertBeforeLayerIndex;
}
