/*
 * MonoBehaviour with no members; it adds no behaviour itself.
 */
using UnityEngine;

public class MinecarCollider : MonoBehaviour {
}
