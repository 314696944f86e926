/*
 * Vertical alignment options Bottom, Center and Top (0 to 2), plus None as 3.
 */
using UnityEngine;

public enum VerticalAlign
{
    Bottom,
    Center,
    Top,
    None
}
