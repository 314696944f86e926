/*
 * Draws one enemy frame as a four-vertex quad and attaches an "Alpha Sprite" object under the
 * controller, which is given this same mesh. Init comes first, since SetUVs and UpdateLookingRight
 * use the mesh and the alpha object it creates. Init takes the first frame's UVs from the
 * controller, gets the scale and aspect from the spritesheet mapping, places the sprite at the
 * character offset plus a scaled center, and creates or reuses the shadow and alpha objects. After
 * that, SetUVs swaps in new frame UVs, and UpdateLookingRight negates the center's x for both
 * quads.
 */
using UnityEngine;

// This class handles drawing the currently specified frame of an
// enemy sprite by drawing a mesh and updating the uvs every frame.  
// When the enemy is looking to the right the sprite center is  
// mirrored horizontally.

public class EnemySpriteInMap : MonoBehaviour {
	const float _spriteWidth = 1.0f;
	const float _spriteHeight = 1.0f;
	protected Mesh _mesh;

	private Vector3 _characterOffset;
	private Vector3 _alphaOffset;
	private Vector3 _scaledSpriteCenter;

	private GameObject _alphaSprite;
	
	private EnemyShadow _enemyShadow;

	// static objects shared by all instances to this class
	static readonly int[] _triangles = new int[] {
		0, 1, 2,
		2, 1, 3
	};

	public void Init(EnemySpriteControllerInMap controller, Stage stage, EnemyInMapSpecification specs, 
		Vector3 offset, Vector3 alphaOffset, UnityEngine.Vector2[] uvs) {
		Hierarchy.Hang (controller, this);

		this._characterOffset = offset;
		this._alphaOffset = alphaOffset;

		float scale;
		
		if (specs.Big) {
			scale = MapPrefabBank.Instance.enemySpritesheetMapping.GetScaleForBigEnemy(stage, specs.Enemy, specs.Barbarian);
		} else {
			scale = MapPrefabBank.Instance.enemySpritesheetMapping.GetScaleForSmallEnemy(stage, specs.Enemy, specs.Barbarian);
		}
		float aspect = MapPrefabBank.Instance.enemySpritesheetMapping.GetAspect(
			stage, specs.Enemy, specs.Tier, specs.Barbarian);
		// The mapping's center is multiplied by sqrt(2) times the scale; for example, scale 2 and
		// a center of (0.1, 0.2, 0) give about (0.283, 0.566, 0).
		_scaledSpriteCenter = Mathf.Sqrt(2f) * scale * MapPrefabBank.Instance.enemySpritesheetMapping.GetSpriteCenter (stage, specs.Enemy, specs.Barbarian);
		transform.localPosition = _characterOffset + _scaledSpriteCenter;
		
		// The shadow and alpha objects are created only when absent, so calling Init again on an
		// instance repositions them instead of duplicating them.
		if (_enemyShadow == null) {
			GameObject shadowGo = Object.Instantiate(MapPrefabBank.Instance.enemyShadowObj) as GameObject;
			_enemyShadow = shadowGo.GetComponent<EnemyShadow>();
		}
		_enemyShadow.Init(scale, controller.transform, offset);
		_enemyShadow.transform.localRotation = Quaternion.identity;
		
		// setup sprite
		
		MeshUtil.CreateMeshRenderer (gameObject, 
		                             MapPrefabBank.Instance.enemySpritesheetMapping.AtlasMaterial);

		SetupMeshFilter (scale, uvs, aspect);

		gameObject.transform.localRotation = Quaternion.identity;

		// Set up alpha sprite

		if (_alphaSprite == null) {
			_alphaSprite = new GameObject ("Alpha Sprite");
			Hierarchy.ParentToAndResetLocals (_alphaSprite.transform, controller.transform);
		}
		// The alpha quad sits at the sprite's position shifted by alphaOffset.
		_alphaSprite.transform.localPosition = _characterOffset + _scaledSpriteCenter + alphaOffset; 

		MeshUtil.CreateMeshRenderer (_alphaSprite, 
		                             MapPrefabBank.Instance.enemySpritesheetMapping.AlphaAtlasMaterial);

		MeshFilter meshFilter = _alphaSprite.GetComponent<MeshFilter> ();
		if (meshFilter == null) {
			meshFilter = _alphaSprite.AddComponent<MeshFilter> ();
		}
		// The alpha quad is given the same _mesh that SetupMeshFilter stored.
		meshFilter.mesh = _mesh;
	}

	private void SetupMeshFilter (float scale, Vector2[] uvs, float aspect = 1f)
	{
		// The width includes the aspect; for example, scale 1 and aspect 1 give x from -0.707 to
		// 0.707 and y from 0 to 1.414, so the quad's bottom edge rests on its pivot.
		float width = _spriteWidth * scale * aspect;
		float height = _spriteHeight * scale;

		float left = - width * 0.707106781f;
		float right = width * 0.707106781f;
		float top = height * 1.414213562f;
		float bottom = height * 0f;

		// The vertices are ordered top-left, top-right, bottom-left, bottom-right, and the
		// triangles 0,1,2 and 2,1,3 depend on that order. The UV corners must come in the same
		// four-entry order.
		Vector3[] verts = new Vector3[] {
			new Vector3 (left, top, 0), new Vector3 (right, top, 0),
			new Vector3 (left, bottom, 0), new Vector3 (right, bottom, 0)	
		};
		
		_mesh = MeshUtil.CreateMeshFilter (gameObject, verts, uvs, _triangles);
	}

	public void SetUVs(UnityEngine.Vector2[] uvs) {
		// The array replaces all the UVs and must hold four entries, one for each vertex.
		_mesh.uv = uvs;
	}

	public void UpdateLookingRight(bool isLookingRight) {
		// Only the center's x is negated, for both quads. The image itself is mirrored through the
		// UVs that the controller builds.
		if (isLookingRight) {
			transform.localPosition = _characterOffset + 
				new Vector3(-_scaledSpriteCenter.x, _scaledSpriteCenter.y, 0);
			_alphaSprite.transform.localPosition = _characterOffset + 
				new Vector3(-_scaledSpriteCenter.x, _scaledSpriteCenter.y, 0) + _alphaOffset;
		} else {
			transform.localPosition = _characterOffset + _scaledSpriteCenter;
			_alphaSprite.transform.localPosition = _characterOffset + _scaledSpriteCenter + _alphaOffset;
		}
	}
}
