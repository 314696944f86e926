using UnityEngine;

/// <summary>
/// Icon bank of the map popups, wired in the Inspector.
/// </summary>
public class QuestMapPopupIconBank : MonoBehaviour
{
}
