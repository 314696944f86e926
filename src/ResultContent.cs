/*
 * Shifts the inner container horizontally, resetting its local y and z to zero.
 */
using UnityEngine;

public class ResultContent : MonoBehaviour
{
    public Transform internalContainer;

    public void SetXOffset(float xOffset)
    {
        internalContainer.localPosition = Vector3.right * xOffset;
    }
}
