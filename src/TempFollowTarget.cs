/*
 * Adds nothing to FollowTarget and inherits all of its behavior.
 */
using UnityEngine;

public class TempFollowTarget : FollowTarget {
}
