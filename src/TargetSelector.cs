using UnityEngine;

/// Target selector delegate, only use it as reference.
public delegate bool TargetSelector(out CharController target, out Vector3 targetPosition, CharController owner);
