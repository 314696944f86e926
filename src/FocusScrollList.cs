using UnityEngine;


public class FocusScrollList : MonoBehaviour
{
	public UIScrollList _scrollList;
	public bool _debugGizmos;
	
	
	/// <summary>
	/// LateUpdate runs after every Update, so the list's position this frame is already final.
	/// </summary>
	private void LateUpdate()
	{
		UpdateViewPort();
	}
	
	
	private void UpdateViewPort()
	{
		// With no list, the camera keeps its last rect.
		if (_scrollList == null) {
			return;
		}
		
        // calculate world position bounds of scroll list
        // convert this to screen space or viewport space
        // we need to move the camera here by changing its viewport and zooming in
        
        Rect viewport = new Rect();
        // Scaled by this object's lossyScale; e.g. a 200x100 viewable area at scale 0.01 gives 2x1
        // world units.
        Vector2 viewableSizeWorld = new Vector2(_scrollList.viewableArea.x * transform.lossyScale.x,
        										_scrollList.viewableArea.y * transform.lossyScale.y);
		Vector3 wmin = GUICamera.Instance.camera.WorldToViewportPoint(_scrollList.transform.position + new Vector3(-viewableSizeWorld.x * 0.5f,
																												  -viewableSizeWorld.y * 0.5f,
																												  0f));
		Vector3 wmax = GUICamera.Instance.camera.WorldToViewportPoint(_scrollList.transform.position + new Vector3(viewableSizeWorld.x * 0.5f,
																												  viewableSizeWorld.y * 0.5f,
																												  0f));
		
		viewport.x = wmin.x;
		viewport.y = wmin.y;
		viewport.width = wmax.x - wmin.x;
		viewport.height = wmax.y - wmin.y;
		
		camera.rect = viewport;
		camera.orthographicSize = viewport.height;
	}
	
	
	private void OnDrawGizmos()
	{
		if (!_debugGizmos || _scrollList == null) {
			return;
		}
		
		Gizmos.color = Color.white;
		Gizmos.DrawWireCube(_scrollList.transform.position, _scrollList.viewableArea);
	}
	
}
