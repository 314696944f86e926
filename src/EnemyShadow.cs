/*
 * Places a shadow under an enemy: it hangs the shadow on the parent, offsets it down and back,
 * scales it uniformly, and draws the character-shadow tile with the current weather's
 * upper-tileset material.
 */
using UnityEngine;

public class EnemyShadow : MonoBehaviour {
	private const float _width = 0.65f;
	private const float _height = 0.2f;

	public void Init(float scale, Transform parent, Vector3 offset) {
		Hierarchy.Hang (parent, this);
		transform.localPosition = offset + new Vector3 (0, -0.18f, 5);
		transform.localScale = Vector3.one * _width;
		
		Weather weather = CacheThemedSeason.GetCurrentWeather();
		MeshUtil.CreateMeshRenderer (gameObject, 
		                             MapPrefabBank.Instance.GetUpperTilesetMaterial(weather));
		
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		// An existing MeshFilter is reused, so a repeated Init does not add a second one.
		if (meshFilter == null) {
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		meshFilter.mesh = MapPrefabBank.Instance.upperTileset.GetMesh(UpperTile.CharacterShadow, 0);
	}
}
