/*
 * Asset that only holds volume, pitch and priority values for a sound group.
 */
using UnityEngine;

public class SoundGroup : ScriptableObject {
  public float _volume;
  public float _pitch;
  public int _priority;
}
