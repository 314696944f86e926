/*
 * At Start, divides this object's scale by the ratio of the zoomed screen aspect to nativeRatio,
 * and shifts the PackedSprite offset along x by the change in x scale.
 */
using UnityEngine;

public class ResizeAndSetX : MonoBehaviour 
{

	public float aux;
	public float nativeRatio = 1.5f;
    public bool zoomOut = true;
    public bool useIfRatioGreaterNativeRatio = true;
    public float zoomfactor= 1.0f;
    
	// Use this for initialization
	void Start () 
	{
		float aspectRatio = (float)Screen.width/(float)Screen.height;
		
		// With a 16:9 screen (1.778), zoomfactor 1 and nativeRatio 1.5, ratio is 1.185, so an x
		// scale of 1 becomes 0.844 and aux is -0.156.
		float ratio =  (zoomfactor * aspectRatio) / nativeRatio; //graphic/root
		
		if(!zoomOut)
			ratio = 1/ratio;
		
		aux = transform.localScale.x/ratio - transform.localScale.x;
		
		// When this flag is on, only screens wider than nativeRatio are changed.
		if(useIfRatioGreaterNativeRatio)
		{
			if(aspectRatio > nativeRatio)
			{
				transform.localScale = new Vector3(transform.localScale.x/ratio,transform.localScale.y/ratio,transform.localScale.z/ratio);
				gameObject.GetComponent<PackedSprite>().SetOffset(new Vector3(aux,0,0));
			}
		}
		else
		{
			transform.localScale = new Vector3(transform.localScale.x/ratio,transform.localScale.y/ratio,transform.localScale.z/ratio);
			gameObject.GetComponent<PackedSprite>().SetOffset(new Vector3(aux,0,0));
		}
	}
}
