/*
 * Runs an event banner slideshow once the game and its cache are ready. Start downloads every
 * image in turn, builds each into a hidden sprite container, and then either hands off to the
 * login flow if any download failed or runs the presentation. The presentation fades in a
 * full-screen background, shows each intermediate image at alternating screen edges stepping
 * downward, and ends with a final image before firing EventLoginFlow. Taps reach the coroutines
 * only through the shared _tapped flag, which each waiting step clears and then polls to skip
 * ahead.
 */
using UnityEngine;
using System.Collections;

public class EventPresentationController : MonoBehaviour
{
	public GameObject	_inputCollider;
	
	/// <summary>
	/// Largest world-space width and height a non-background image may take; CreateImage fits each
	/// image inside it and keeps the aspect ratio.
	/// </summary>
	public Vector2		_imageLimit;
	
	/// <summary>
	/// Margins kept between an intermediate image's edge and the camera's visible edge.
	/// </summary>
	public float		_imageOffsetY = 0.1f;
	public float		_imageOffsetX = 0.1f;
	
	public float		_backgroundFadeInTime 	= 3.0f;
	public float		_timeBetweenImages    	= 4.0f;
	
	public AnimationClip _leftInAnimation;
	public AnimationClip _rightInAnimation;
	public AnimationClip _scaleInAnimation;
	
	public System.Action EventInitFinished;
	public System.Action EventLoginFlow;

	// real image are downloaded from web via S3
	private string[] _urls = { 	"https://assets.example/banners/bannerRanking00.png",
								"https://assets.example/banners/bannerRanking00.png",
								"https://assets.example/banners/bannerRanking00.png",
								"https://assets.example/banners/bannerRanking00.png",
								"https://assets.example/banners/bannerRanking00.png" };
	
	/// <summary>
	/// Slot 0 is the background, the last slot is the final image, and every slot between is an
	/// intermediate image; a slot stays null if its download returned no bytes.
	/// </summary>
	private GameObject[] _eventImages;
	
	private bool _tapped;
	private float _timestamp;
	
	/// <summary>
	/// Taps within 0.8 s of the last _timestamp reset are ignored, so a tap that ended one step
	/// does not also skip the next.
	/// </summary>
	void InputDelegate (ref POINTER_INFO info)
	{
		if(info.evt == POINTER_INFO.INPUT_EVENT.TAP && (Time.time - _timestamp > 0.8f))
		{
			_tapped = true;
		}
	}
	
	/// <summary>
	/// Waits for game loading and the state change, then for CentralCache. Downloads run one at a
	/// time, so each index fills in order. EventInitFinished fires whether or not the downloads
	/// succeeded.
	/// </summary>
	IEnumerator Start ()
	{
		while (!(GameManager.Instance.IsLoadingFinished && GameManager.Instance.ChangeStateCompleted)) {
			yield return null;
		}
		
		while (!CentralCache.HasLoaded()) {
			yield return null;	
		}
		
		string[] eventUrlImages = _urls;
		_eventImages = new GameObject[eventUrlImages.Length];
		
		for(int i = 0; i < eventUrlImages.Length; ++i)
		{
			yield return StartCoroutine(Download(eventUrlImages[i], i, eventUrlImages.Length));
		}
		
		if(EventInitFinished != null)
			EventInitFinished();
		
		// Any null slot means a failed download, so the slideshow is skipped and control goes
		// straight to the login flow.
		if(System.Array.IndexOf(_eventImages, null) >= 0)
		{
			if(EventLoginFlow != null)
				EventLoginFlow();
			yield break;
		}
		
		StartCoroutine(EventPresentationOrder());
	}
	
	IEnumerator Download (string link, int index, int limitCount)
	{
		S3Download download = new S3Download(link);
		yield return StartCoroutine(download.Execute());
		
		byte[] bytes = download.GetResult();
		if(bytes != null)
		{
			CreateImage(bytes, index, limitCount);
		}
	}
	
	/// <summary>
	/// The 1x1 texture is resized by LoadImage to the decoded image's size.
	/// </summary>
	void CreateImage (byte[] bytes, int index, int limitCount)
	{
		Texture2D texImage = new Texture2D(1,1,TextureFormat.ARGB32, false);
		texImage.LoadImage(bytes);
		texImage.wrapMode = TextureWrapMode.Repeat;
		texImage.filterMode = FilterMode.Bilinear;
		
		GameObject eventImageGO = new GameObject("Image_" + index);
		eventImageGO.AddComponent<MeshFilter>();
		eventImageGO.AddComponent<MeshRenderer>();
		eventImageGO.renderer.material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
		eventImageGO.renderer.material.mainTexture = texImage;
		
		// The last image scales in. Other non-background images alternate: odd indices use the
		// left animation, even ones the right. Index 0 gets no animation.
		if(index == limitCount - 1)
		{
			eventImageGO.AddComponent<InOutAnimation>()._inAnimation = _scaleInAnimation;
			eventImageGO.GetComponent<InOutAnimation>().SampleInAnimationStart();
		}
		else if(index > 0)
		{
			eventImageGO.AddComponent<InOutAnimation>()._inAnimation = index % 2 == 1 ? _leftInAnimation : _rightInAnimation;
			eventImageGO.GetComponent<InOutAnimation>().SampleInAnimationStart();
		}
		
		SimpleSprite simpleSprite = eventImageGO.AddComponent<SimpleSprite>();
		simpleSprite.SetPixelDimensions(new Vector2(texImage.width, texImage.height));
		
		// set the width and the height of the sprite to adapt to the aspect ratio
		if(index == 0)
		{
			simpleSprite.SetSize(Camera.main.orthographicSize * 2f * Camera.main.aspect, Camera.main.orthographicSize * 2f);
		}
		else
		{
			// Picks the smaller scale that fits. With a limit of (4,2) and a 400x100 texture,
			// xScale 0.01 gives a height of 1, which is at most 2, so the size is 4x1. A 100x100
			// texture gives a height of 4 with xScale, which is over 2, so yScale 0.02 gives 2x2.
			float xScale = _imageLimit.x / texImage.width;
			float yScale = _imageLimit.y / texImage.height;
			
			float finalScale = xScale * texImage.height > _imageLimit.y ? yScale : xScale;
			
			simpleSprite.SetSize(finalScale * texImage.width, finalScale * texImage.height);
		}
		
		simpleSprite.UpdateUVs();
		simpleSprite.UpdateCamera();
		
		GameObject parentGO = new GameObject("Container_" + index);
		// Each container gets its own depth of -index, and it stays hidden until its presentation
		// step.
		parentGO.transform.position = new Vector3(0, 0, -index);
		Hierarchy.ParentToAndResetLocals(eventImageGO.transform, parentGO.transform);
		
		_eventImages[index] = parentGO;
		_eventImages[index].SetActiveRecursively(false);
	}

	IEnumerator EventPresentationOrder()
	{
		yield return new WaitForSeconds(1.0f);
		
		yield return(StartCoroutine(BackgroundFadeIn()));
		
		yield return(StartCoroutine(IntermediaryImagesPresentation()));
		
		yield return(StartCoroutine(FinalImagePresentation()));
	}
	
	IEnumerator BackgroundFadeIn()
	{
		// The collider is placed 0.1 lower in z than the background. Its sprite alpha falls from 1
		// to 0 over _backgroundFadeInTime; for example, after 1.5 s of a 3 s fade, alpha is 0.5. A
		// tap ends the fade early, and alpha is then forced to 0.
		_inputCollider.GetComponent<UIInteractivePanel>().SetInputDelegate(InputDelegate);
		
		_tapped = false;
		_timestamp = Time.time;
		_eventImages[0].SetActiveRecursively(true);
		_inputCollider.transform.position = new Vector3(0,0, _eventImages[0].transform.position.z - 0.1f);
		
		float t = 0.0f;
		float normalized = 0;
		
		do
		{
			t += Time.deltaTime;
			
			normalized = 1.0f - Mathf.Min(t / _backgroundFadeInTime, 1.0f);
			
			_inputCollider.GetComponent<SimpleSprite>().SetColor(new Color(1.0f, 1.0f, 1.0f, normalized));
			
			yield return null;
			
		}while(normalized > 0 && !_tapped);

		_inputCollider.GetComponent<SimpleSprite>().SetColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
	}
	
	IEnumerator IntermediaryImagesPresentation()
	{
		// Shows slots 1 through Length-2.
		int intermediaryImagesCount = _eventImages.Length - 2;
		
		for(int i = 0; i < intermediaryImagesCount; i++)
		{
			GameObject image = _eventImages[i + 1];
			image.SetActiveRecursively(true);
			image.GetComponentInChildren<InOutAnimation>().PlayInAnimation(0);
			
			float maxY = Camera.main.transform.position.y +  (Camera.main.orthographicSize) 
				- _imageOffsetY - image.GetComponentInChildren<SimpleSprite>().height* .5f;
			float minY = Camera.main.transform.position.y -  (Camera.main.orthographicSize)
				+ _imageOffsetY + image.GetComponentInChildren<SimpleSprite>().height* .5f;
			
			// y steps from just under the top edge to just above the bottom. With three images, i
			// = 0, 1 and 2 land at the top, the middle and the bottom.
			float y = Mathf.Lerp(maxY, minY, i / (float) (intermediaryImagesCount - 1));
			
			//left and right switch per image
			float x = (i + 1) % 2 == 1 ? 
				Camera.main.transform.position.x +  (Camera.main.orthographicSize) * Camera.main.aspect
					- _imageOffsetX - image.GetComponentInChildren<SimpleSprite>().width* .5f: 
				Camera.main.transform.position.x -  (Camera.main.orthographicSize) * Camera.main.aspect 
					+ _imageOffsetX + image.GetComponentInChildren<SimpleSprite>().width* .5f;
			
			image.transform.position = new Vector3(x, y, image.transform.position.z);
			
			_tapped = false;
			_timestamp = Time.time;
			
			float t = 0;
			while(t < _timeBetweenImages && !_tapped)
			{
				t += Time.deltaTime;
				yield return null;
			}
			
			// Dims the finished image from white to half grey over 0.5 s. This is not awaited, so
			// the next image appears while it fades.
			StartCoroutine(MiniFadeOut(image.GetComponentInChildren<SimpleSprite>(), .5f, 1.0f, .5f));
		}
	}
	
	/// <summary>
	/// Lerp clamps t/time past 1, so the last frame lands exactly on finalBlackValue. Alpha follows
	/// the grey value only when setAlpha is true; otherwise it stays 1.
	/// </summary>
	IEnumerator MiniFadeOut ( SimpleSprite sprite, float time, float initBlackValue, float finalBlackValue, bool setAlpha = false )
	{
		float t = 0.0f;
		float normalized = 1.0f;
		
		do
		{
			t += Time.deltaTime;
			
			normalized = Mathf.Lerp(initBlackValue, finalBlackValue, t/time);
			
			sprite.SetColor(new Color(normalized,normalized,normalized, setAlpha ? normalized : 1.0f));
			
			yield return null;
			
		}while(t/time < 1.0f);
	}
	
	IEnumerator FinalImagePresentation()
	{
		_eventImages[_eventImages.Length-1].SetActiveRecursively(true);
		_eventImages[_eventImages.Length-1].GetComponentInChildren<InOutAnimation>().PlayInAnimation(0);
		
		// The collider is placed 0.1 higher in z than the final image. It fades from transparent
		// black toward 0.7 grey and alpha over 0.6 s while the final image waits for a tap or for
		// _timeBetweenImages to pass.
		_inputCollider.transform.position = new Vector3(0,0, _eventImages[_eventImages.Length-1].transform.position.z + 0.1f);
		
		StartCoroutine(MiniFadeOut(_inputCollider.GetComponent<SimpleSprite>(), .6f, 0, .7f, true));
		
		_tapped = false;
		_timestamp = Time.time;
		
		float t = 0;
		while(t < _timeBetweenImages && !_tapped)
		{
			t += Time.deltaTime;
			yield return null;
		}
		
		if(EventLoginFlow != null)
			EventLoginFlow();
	}
	
	void OnDrawGizmos()
	{

	}
}
