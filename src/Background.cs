/*
 * Draws a scrolling parallax background through its own orthographic camera, separate from the
 * game camera. InitBG must be called first: it creates the camera, one textured quad per Layer
 * and, optionally, an instantiated prefab of objects per Layer. Until then currentLayers is null
 * and Update does nothing. Each frame Update reads the game camera position, scrolls each layer's
 * texture and places its quad and objects relative to the background camera, wrapping objects
 * horizontally.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Layer
{
	// The Unity layer of the ground (CharShadow, Projectile): the default layer.
	public const int Ground = (int)CollisionLayers.Default;

	/// <summary>
	/// With textureInitY 0.25 and textureEndY 0.75, the quad is 0.5 units tall and the texture is
	/// scaled to half its height.
	/// </summary>
	public float textureInitY; //fracoes de uma textura que compoem uma layer
	public float textureEndY;  //fracoes de uma textura que compoem uma layer
	
	public float originY; //Altura inicial da layer, em unidades do mundo
	public float velAnimX; //Velocidade de animaçao da layer no eixo X
	
	public float parallaxX; //Fator de parallax (0 = fixo, 1 = anda junto com o resto, <0 = vai contra o movimento)
	public float parallaxY; //Fator de parallax (0 = fixo, 1 = anda junto com o resto,  <0 = vai contra o movimento)
	
	public float anchorYAt; //Scroll to a specific horizontal percentage value

	public Texture texture;
	public GameObject layerObjects;
}

public class Background : MonoBehaviour
{
	/// <summary>
	/// Each later layer gets a local z this much more negative, moving it toward the background
	/// camera at zIndex - 10.
	/// </summary>
	private const float layerSpacing = 0.5f;
	/// <summary>
	/// These are half the width and half the height of a 4:3 view in world units. The background
	/// view is always 1 unit wide (see CreateCamera).
	/// </summary>
	private const float halfCameraWidth = 0.5f;
	private const float halfCameraHeight = 0.375f;
	private const float objectsLayerOffsetZ = 0.02f;
	/// <summary>
	/// This is 1 / (4/3). At 16:9, 1/aspect is 0.5625, so a layer with anchorYAt 1 is shifted by
	/// 0.5 * (0.5625 - 0.75) = -0.09375. At 4:3 there is no shift.
	/// </summary>
	private const float InverseDefaultAspect = 0.75f;

	public float zIndex;
	public float maximumYCamera = 0.5f;
	public float minimumYCamera = 0f;

	public Layer[] layers;
	/// <summary>
	/// These arrays are parallel and indexed like layers. An objectLayers entry stays null when its
	/// layer has no layerObjects.
	/// </summary>
	private GameObject[] currentLayers;
	private GameObject[] objectLayers;
	private float[] minXsObjects;
	private float[] maxXsObjects;
	private int[] numbersOfScreensOnObjLayer;
	
	private Camera bgCamera;

	#region Properties
	private CameraController GameCamera { get { return  CameraController.Instance; } }
	public Camera LayerCamera { get { return bgCamera; } }
	#endregion

	#region MonoBehaviour Functions
	public void Awake()
	{
		transform.localPosition = new Vector3(0, 0, zIndex);
	}
	#endregion

	#region Functions
	/// <summary>
	/// An empty layers array leaves currentLayers null, so Update keeps returning early. The arrays
	/// must exist before the loop, because CreateLayer writes into them.
	/// </summary>
	public void InitBG()
	{
		if (layers.Length == 0)
		{
			return;
		}

		CreateCamera();
		InitArrays();

		int count = 0;
		foreach (var layer in layers)
		{
			GameObject newMeshLayer = CreateLayer(layer, count);
			currentLayers[count] = newMeshLayer;
			count++;
		}
	}

	private void InitArrays()
	{
		currentLayers = new GameObject[layers.Length];
		objectLayers = new GameObject[layers.Length];
		minXsObjects = new float[layers.Length];
		maxXsObjects = new float[layers.Length];
		numbersOfScreensOnObjLayer = new int[layers.Length];
	}

	private void CreateCamera()
	{
		//Create Camera
		var bgCameraObj = new GameObject("bgCamera");

		bgCamera = bgCameraObj.AddComponent<Camera>();
		bgCamera.isOrthoGraphic = true;
		// orthographicSize is half the view height, so a height of 1/aspect makes the view exactly
		// 1 world unit wide. Update recomputes it each frame to keep that true.
		bgCamera.orthographicSize = (0.5f / bgCamera.aspect);
		bgCamera.cullingMask = 1 << LayerMask.NameToLayer("Background"); // Only show objects in "Background" layer
		// A larger zIndex gives a lower depth, so that camera renders earlier. Clearing only depth
		// lets this camera draw over what earlier cameras left.
		bgCamera.depth = -zIndex;
		bgCamera.clearFlags = CameraClearFlags.Depth; // Depth only
		bgCamera.transform.position = new Vector3(zIndex, zIndex, zIndex - 10);
		
		bgCameraObj.AddComponent<DisableCameraOnFullScreenPopup>();
	}

	private GameObject CreateLayer(Layer property, int count)
	{
		if (property.textureEndY == 0)
		{
			property.textureEndY = 1;
		}

		//Create GameObject to hold texture data
		GameObject layer = new GameObject("Layer_" + (count + 1));
		layer.transform.parent = transform;
		layer.layer = LayerMask.NameToLayer("Background"); // Only show objects in "Background" layer
		// A layer without a texture gets no renderer, so UpdateBGLayer skips it. Its object prefab
		// is still created.
		if (property.texture != null)
		{
			InitSprite(layer, property, count);
		}

		layer.transform.localPosition = new Vector3(zIndex, zIndex, count * -layerSpacing);

		InitBGObjects(property, count);

		return layer;
	}

	private void InitSprite(GameObject layer, Layer property, int count)
	{
		// The first layer uses an unlit shader; every later layer uses an alpha-blend shader drawn
		// over it.
		var bgShader = count == 0 ? AssetBundleManager.Instance.LoadedBundle.Load("Shader/Unlit") as Shader : AssetBundleManager.Instance.LoadedBundle.Load("Shader/AlphaBlendTint") as Shader;

		//Create sprite
		MeshRenderer newRend = layer.AddComponent<MeshRenderer>();

		// Material
		newRend.material = new Material(bgShader);
		newRend.materials[0].shader = bgShader;

		// Set background texture
		newRend.materials[0].mainTexture = property.texture;

		newRend.transform.localScale = new Vector3(1, property.textureEndY - property.textureInitY, 1);
		
		newRend.materials[0].mainTextureScale = new Vector2(1, (property.textureEndY - property.textureInitY));
		newRend.materials[0].mainTextureOffset = new Vector2(0, -property.textureInitY);

		// Set Alpha
		newRend.materials[0].SetColor("_Color", new Color(1f, 1f, 1f, 1f));

		//set a mesh filter
		MeshFilter filt = layer.AddComponent<MeshFilter>();
		filt.mesh = PrefabBank.Instance.plane;
	}

	private void InitBGObjects(Layer properties, int count)
	{
		if (properties.layerObjects == null)
		{
			return;
		}
		// The copy is not parented here; UpdateObjectsLayer positions it in world space every
		// frame.
		objectLayers[count] = Instantiate(properties.layerObjects) as GameObject;

		var positions = new float[objectLayers[count].transform.childCount];

		for (int y = 0; y < objectLayers[count].transform.childCount; y++)
		{
			GameObject child = objectLayers[count].transform.GetChild(y).gameObject;
			Hierarchy.SetLayerRecursively(child, LayerMask.NameToLayer("Background"));
			positions[y] = child.transform.localPosition.x;
		}
		
		minXsObjects[count] = Mathf.Min(positions);
		maxXsObjects[count] = Mathf.Max(positions);
		// This is the span of the children's x, rounded up to whole 1-unit screens. Children at
		// 0.2 and 2.7 give 2.5, which rounds to 3. UpdateObjectsLayer uses it as the wrap
		// distance.
		numbersOfScreensOnObjLayer[count] = Mathf.CeilToInt(maxXsObjects[count] - minXsObjects[count]);
	}

	void Update()
	{
		if (currentLayers == null)
		{
			return;
		}

		Vector3 cameraPos = GameCamera.gameObject.transform.position;
		// This is the game view width in world units. Dividing camera movement by it converts the
		// movement into screen widths.
		float gameCameraHeight = GameCamera.Size * 2;
		float gameCameraWidth = gameCameraHeight * GameCamera.Aspect;
		cameraPos.y = Mathf.Clamp(cameraPos.y, minimumYCamera, maximumYCamera);

		bgCamera.orthographicSize = 0.5f / bgCamera.aspect;
		for (int i = 0; i < currentLayers.Count(); i++)
		{
			var currentLayer = currentLayers[i];
			var objectLayer = objectLayers[i];
			UpdateBGLayer(currentLayer, layers[i], cameraPos, gameCameraWidth);
			UpdateObjectsLayer(objectLayer, layers[i], cameraPos, gameCameraWidth, numbersOfScreensOnObjLayer[i], currentLayer.transform.position.z);
		}
	}

	private void UpdateBGLayer(GameObject layer, Layer properties, Vector3 cameraPos, float gameCameraWidth)
	{
		//apply UVScroll to the bg layer
		if (layer.GetComponent<MeshRenderer>() != null)
		{
			float yp = 0.5f * properties.anchorYAt * (1 / bgCamera.aspect - InverseDefaultAspect);
			var mat = layer.renderer.materials[0];
			// With game camera width 20, camera x 10 and parallaxX 0.5, the texture scrolls by
			// 0.25 of its width, plus velAnimX per second of Time.time.
			mat.mainTextureOffset = new Vector2((float)( cameraPos.x * properties.parallaxX / gameCameraWidth + Time.time * properties.velAnimX),
			                                    properties.textureInitY);
			layer.transform.position = new Vector3(bgCamera.transform.position.x - halfCameraWidth,
			                                       bgCamera.transform.position.y - halfCameraHeight + properties.originY + yp - cameraPos.y * properties.parallaxY / gameCameraWidth,
			                                       layer.transform.position.z);
		}
	}

	private void UpdateObjectsLayer(GameObject objects, Layer properties, Vector3 cameraPos, float gameCameraWidth, int numScreensOnObjLayer, float layerZ)
	{
		if (objects != null)
		{
			float yp = 0.5f * properties.anchorYAt * (1 / bgCamera.aspect - InverseDefaultAspect);
			// The quad scrolls its texture, but objects scroll by moving the whole root. The root
			// sits objectsLayerOffsetZ in front of its layer's quad.
			objects.transform.position = new Vector3(bgCamera.transform.position.x - halfCameraWidth - cameraPos.x * properties.parallaxX / gameCameraWidth,
			                                         bgCamera.transform.position.y - halfCameraHeight + properties.originY + yp - cameraPos.y * properties.parallaxY / gameCameraWidth,
			                                         layerZ - objectsLayerOffsetZ);

			//object positioning
			for (int i = 0; i < objects.transform.childCount; i++)
			{
				Transform t = objects.transform.GetChild(i);
				// A child more than 1 unit left of the camera jumps right by the wrap distance. A
				// child past numScreens - 1 jumps left. With 3 screens, a child at -1.1 moves to
				// 1.9.
				if (objects.transform.position.x + t.localPosition.x - bgCamera.transform.position.x < -1) {
					t.position = new Vector3(t.position.x + numScreensOnObjLayer, t.position.y, t.position.z);
				} else if(objects.transform.position.x + t.localPosition.x - bgCamera.transform.position.x > numScreensOnObjLayer - 1) {
					t.position = new Vector3(t.position.x - numScreensOnObjLayer, t.position.y, t.position.z);
				}
			}
		}
	}
	#endregion
}
