using UnityEngine;

/// <summary>
/// ForceRelativeZ for pooled effects hung on a weapon: the link to the model is dropped when the
/// effect goes back to the pool, so a reused effect never follows its previous owner.
/// </summary>
public class VisualEffectForceRelativeZ : ForceRelativeZ
{
	private void OnDisable()
	{
		relativeTo = null;
	}
}
