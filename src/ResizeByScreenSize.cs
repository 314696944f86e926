/*
 * Stretches SpriteRoot elements to span the gap between two anchors on x, on y or on both, and
 * centres them between the anchors. Awake first places every EZScreenPlacement child on screen, so
 * the anchors sit at their screen-based positions, and then repositions once. Update repositions
 * one more time on its first call and then does nothing.
 */
using UnityEngine;

public class ResizeByScreenSize : MonoBehaviour
{
	public Transform _rootTransform; 
	
	public GameObject[] _resizeElements;
	
	public GameObject _rightAnchor;
	public GameObject _leftAnchor;
	
	public bool _xAxis;
	public bool _yAxis;
	
	bool _repositioned = false;
	
	public void Awake()
	{
		EZScreenPlacement[] screenPlacements = gameObject.GetComponentsInChildren<EZScreenPlacement>();
		
		foreach(EZScreenPlacement screenPlacement in  screenPlacements)
		{
			screenPlacement.PositionOnScreen();
		}
		
		Reposition();
		
	}
	
	public void Update()
	{
		if(_repositioned)
			return;
		
		Reposition();
		
		_repositioned = true;
	}
	
	public void Reposition()
	{
		float newWidth = 0;
		
		float newHeight = 0;
		
		Vector3 rootScale = Vector3.one;
		
		if(_rootTransform != null)
		{
			rootScale = _rootTransform.transform.localScale;
		}
		
		if(_xAxis)
		{
			// The world distance is divided by the root scale: anchors at x -3 and 3 under a root
			// scale of 2 give a width of 3.
			newWidth = (_rightAnchor.transform.position.x - _leftAnchor.transform.position.x) / rootScale.x ;
		}
		
		if(_yAxis)
		{
			newHeight = (_rightAnchor.transform.position.y - _leftAnchor.transform.position.y) / rootScale.y;
		}
		
		// The absolute value keeps the size positive when the anchors are swapped.
		if(newWidth<0)
			newWidth*=-1;
		
		if(newHeight<0)
			newHeight*=-1;
		
		foreach(GameObject resizeElement in _resizeElements)
		{
			// Null entries are skipped; every other element must carry a SpriteRoot, which is
			// resized directly.
			if(resizeElement == null)
				continue;
			
			SpriteRoot resizeComponent = resizeElement.GetComponent<SpriteRoot>();
			
			Vector3 resizeElementPos = resizeElement.transform.position;
			
			if(_xAxis)
			{
				resizeComponent.SetSize(newWidth, resizeComponent.height);
				// The element is centred at the midpoint of the two anchors on each resized axis.
				resizeElementPos.x = (_rightAnchor.transform.position.x + _leftAnchor.transform.position.x) / 2;
			}
			
			if(_yAxis)
			{
				resizeComponent.SetSize(resizeComponent.width, newHeight);
				resizeElementPos.y = (_rightAnchor.transform.position.y + _leftAnchor.transform.position.y) / 2; 
			}
			
			resizeElement.transform.position = resizeElementPos;
		}
	}
	
}
