/*
 * Plays a full-screen skill effect: a white flash and a black dim on two quads that follow the
 * camera, while game time is slowed and one character is moved in z. StartAnimation records the
 * character and its position, and Update fades both layers each frame, then restores the time
 * scale and the position and hides the object. IsTargeting reports which character is featured.
 */
using UnityEngine;

public class SkillEffectLayer : MonoBehaviour {	
	public GameObject backLayer;
	public GameObject frontLayer;

	public float animationTime = 1.5f;
	public float timeUntilBlackFadeOut = 0.4f;
	public float timeUntilFlashFadeOut = 0.1f;
	public float flashFadeOutTime = 0.1f; 
	public float scaleTimeInit = 0.5f;
	public float blackAlphaInit = 0.8f;
	public float slowdownFactor = 3f;
	
	Transform charTransform;
	float lastTime;
	
	Vector3 originalPosition;
	
	static SkillEffectLayer _instance = null;
	public static SkillEffectLayer Instance { get { return _instance; } }
	
	public void StartAnimation(Transform _transform) {
		// If an earlier animation is still running, its character is put back before the new one
		// takes over.
		if (gameObject.active) charTransform.localPosition = originalPosition;
		
		gameObject.SetActiveRecursively(true);
		
		charTransform = _transform;
		lastTime = Time.time;
		
		originalPosition = charTransform.localPosition;
		
		// Calling Update at once sizes the quad and sets the starting colours before the first
		// rendered frame.
		Update();
		
		charTransform.localPosition = new Vector3(originalPosition.x, originalPosition.y, transform.localPosition.z - 0.5f);
	}
	
	void Awake() {
		_instance = this;
		
		Texture2D blackTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		blackTexture.SetPixel(0, 0, Color.black);
		blackTexture.Apply();
		backLayer.renderer.material.mainTexture = blackTexture;
		
		Texture2D whiteTexture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		whiteTexture.SetPixel(0, 0, Color.white);
		whiteTexture.Apply();
		frontLayer.renderer.material.mainTexture = whiteTexture;
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	// Use this for initialization
	void Start () {
		gameObject.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (!gameObject.active) return;
		
		float cameraHeight = Camera.main.orthographicSize * 2f;
		
		Vector2 quadSize = new Vector2(cameraHeight * Camera.main.aspect, cameraHeight) * 1.5f;
		
		transform.localScale = new Vector3(quadSize.x, quadSize.y, 1f);
		Vector3 cameraPosition = Camera.main.transform.position;
        transform.position = new Vector3(cameraPosition.x, cameraPosition.y, cameraPosition.z + 10f);
		
		float currentTime = Time.time;
		// Flash alpha is 1 until timeUntilFlashFadeOut, then falls to 0 at timeUntilFlashFadeOut
		// plus flashFadeOutTime; with the defaults, 0.15s in gives (0.15-0.2)/(0-0.2)=0.25.
		float flashOut = currentTime > lastTime + timeUntilFlashFadeOut ? Mathf.InverseLerp(lastTime + timeUntilFlashFadeOut + flashFadeOutTime, lastTime, currentTime) : 1f;
		// With the defaults, the dim ramps from 0 at 0.4s to 1 at 1.5s; at 0.95s it is 0.5, so the
		// back alpha is 0.8*0.5=0.4.
		float blackOut = currentTime > lastTime + timeUntilBlackFadeOut ? Mathf.InverseLerp(lastTime + timeUntilBlackFadeOut, lastTime + animationTime, currentTime) : 0f;
		
		
		backLayer.renderer.material.SetColor("_Color", new Color(0, 0, 0, blackAlphaInit * (1 -blackOut)));
		frontLayer.renderer.material.SetColor("_Color", new Color(1, 1, 1, flashOut));
		
		// Time.time is scaled, so with slowdownFactor 3 the 1.5s animation lasts about 4.5 real
		// seconds.
		Time.timeScale = 1f / slowdownFactor;
		
		if (currentTime > lastTime + animationTime) {
			Time.timeScale = 1f;
			
			charTransform.localPosition = originalPosition;
			
			gameObject.SetActiveRecursively(false);
		}
	}
		
	public bool IsTargeting(Transform target) {
		if (!enabled || !gameObject.active) return false;
		
		if (charTransform == target) return true;
		
		return false;
	}
}
