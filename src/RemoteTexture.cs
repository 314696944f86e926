using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a picture downloaded from a web address on this object's renderer.
/// </summary>
public class RemoteTexture : MonoBehaviour
{
	public void Load(string url, string textureName)
	{
		StartCoroutine(Download(url, textureName));
	}

	private IEnumerator Download(string url, string textureName)
	{
		WWW www = new WWW(url);
		yield return www;
		// A failed download leaves the current picture in place.
		if (string.IsNullOrEmpty(www.error))
		{
			Texture2D texture = www.texture;
			texture.name = textureName;
			renderer.material.mainTexture = texture;
		}
	}
}
