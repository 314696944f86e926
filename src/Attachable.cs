/*
 * Reparents one or more transforms onto attach points of another model and back again. Awake
 * builds one slot per transform, defaulting to this object's own transform. Attach fills slot 0
 * and AttachMultiple fills slots by index, and both then run AttachTransforms, which parents each
 * filled slot's transform and copies the point's layer. Deattach empties the slots and reparents
 * the transforms here, or to the pool.
 */
using UnityEngine;


/// <summary>
/// Attaches this object's transform to a ModelAttachPoints of another object
/// </summary>
public class Attachable : MonoBehaviour
{
	private class AttachPointData
	{
		public ModelAttachPoints attachedTo;
		public AttachPoint attachPoint;
		
		public AttachPointData(ModelAttachPoints attachedTo, AttachPoint attachPoint)
		{
			this.attachedTo = attachedTo;
			this.attachPoint = attachPoint;
		}
	}
	
	[SerializeField] private Transform[] _attachableTransforms;
	
	private AttachPointData[] _attachPointData;
	
	private void Awake()
	{
		if (_attachableTransforms == null || _attachableTransforms.Length == 0)
		{
			_attachableTransforms = new Transform[] {transform};
		}
		
		// Slots start null, so AttachTransforms skips any transform that has not been given a
		// point yet.
		_attachPointData = new AttachPointData[_attachableTransforms.Length];
	}
	
	public void Attach(ModelAttachPoints characterModel, AttachPoint attachPoint)
	{
		if (_attachPointData.Length > 0)
		{
			_attachPointData[0] = new AttachPointData(characterModel, attachPoint);
		}
		AttachTransforms();
	}
	
	public void AttachMultiple(ModelAttachPoints characterModel, AttachPoint[] attachPoints)
	{
		// Points beyond the transform count are ignored. With fewer points, the remaining slots
		// keep their earlier data, so those transforms are parented again too.
		for (int i = 0; i < attachPoints.Length && i < _attachPointData.Length; i++)
		{
			_attachPointData[i] = new AttachPointData(characterModel, attachPoints[i]);
		}
		AttachTransforms();
	}
	
	private void AttachTransforms()
	{
		for (int i = 0; i < _attachableTransforms.Length; i++)
		{
		
			AttachPointData data = _attachPointData[i];
			
			if (data != null && data.attachedTo != null)
			{
				Transform attachPointTransform = data.attachedTo.GetTransform(data.attachPoint);
				Hierarchy.ParentToAndResetLocals(_attachableTransforms[i], attachPointTransform);
			    // The layer is only applied recursively when it differs, which avoids a full
			    // hierarchy pass on every re-attach.
			    if(_attachableTransforms[i].gameObject.layer != attachPointTransform.gameObject.layer)
			    {
			        Hierarchy.SetLayerRecursively(_attachableTransforms[i].gameObject, attachPointTransform.gameObject.layer);
			    }
			}
		}
	}

	public void Deattach()
	{
		_attachPointData = new AttachPointData[_attachableTransforms.Length];
		for (int i = 0; i < _attachableTransforms.Length; i++)
		{
			if (_attachableTransforms[i] != null)
			{
				// Attach it back to its own transform
				if (_attachableTransforms[i] != transform)
				{
					Hierarchy.ParentToAndResetLocals(_attachableTransforms[i], transform);
				}
				// Trails is bugging when objects are reattached (need to deattach them beforehand)
				else if (ObjectPool.instance != null)
				{
					Hierarchy.ParentToAndResetLocals(_attachableTransforms[i], ObjectPool.instance.transform);
				}
			}
		}
	}
}
