/*
 * Displays one scroll's icon and name. Setup reparents this object under the given parent and
 * fills the icon anchor and description. Reset rewinds the animation to its first frame and hides
 * the object by setting its scale to zero.
 */
using UnityEngine;

public class BazaarCerimonyScrollContent  : MonoBehaviour
{
	public SpriteText _scrollDescription;
	public Transform _scrollIconAnchor;
	
	public void Setup( ScrollAsset scroll, Transform parent)
	{
		Hierarchy.ParentToAndResetLocals( transform, parent );
		SelectScrollIcon( scroll );
	}
	
	public void Reset()
	{
		animation.Play();
		animation.Sample();
		animation.Stop();
		
		transform.localScale = Vector3.zero;
	}	
	
	private void SelectScrollIcon ( ScrollAsset scroll )
	{
		// Always asks for the Superior variant, whatever the scroll's rarity.
		GameObject icon = IconBankManager.Instance.GetScrollIcon( scroll, ScrollType.Superior  );
		Hierarchy.ParentToAndResetLocals( icon.transform, _scrollIconAnchor );
		icon.transform.localScale = Vector3.one * 0.5f;
		icon.layer = gameObject.layer;

		_scrollDescription.Text = CacheScrolls.GetName(scroll);
	}
}
