/*
 * Loads the current themed season banner image and shows it as a sprite fitted inside a limit
 * area. Init stores a callback and starts LoadBanner. LoadBanner downloads the image when the
 * saved event id differs or the cache file is missing, writes it to a hex text file and saves the
 * id. Otherwise it reads the file, but only while the shared static bytes are still empty. The
 * texture then gets a mesh, a material and a fitted sprite, and the callback fires.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using UnityEngine;

public class ThemedSeasonBanner : MonoBehaviour
{
	public Vector2 _limitArea;

	public bool _debugGizmos;

	/// <summary>
	/// Static, so the image bytes are shared by every banner instance and reused without rereading
	/// the file.
	/// </summary>
	private static byte[] _bannerData;

	private Action EventBannerLoaded;

	public void Init(Action eventBannerLoaded)
	{
		EventBannerLoaded = eventBannerLoaded;
		StartCoroutine(LoadBanner());
	}

	private string GetFilePath()
	{
		return Application.temporaryCachePath + "/ThemedSeasonBanner.txt";
	}

	private IEnumerator LoadBanner()
	{
		int savedBannerId = ValteRixPlayerPrefs.GetInt("ThemedSeasonBannerId", -1);
		// A download happens when the stored id differs from the current event or the cache file
		// is gone; -1 is the default when no id has been saved.
		if (savedBannerId != CacheThemedSeason.GetCurrentEventId() || !File.Exists(GetFilePath()))
		{
			S3Download download = new S3Download(CacheThemedSeason.GetBanner());
			yield return StartCoroutine(download.Execute());
			_bannerData = download.GetResult();
			ValteRixPlayerPrefs.SetInt("ThemedSeasonBannerId", CacheThemedSeason.GetCurrentEventId());
			if (File.Exists(GetFilePath()))
			{
				File.Delete(GetFilePath());
			}
			// The bytes are stored as hexadecimal text, which SoapHexBinary.Parse turns back into
			// bytes on the reading path.
			string bannerString = new SoapHexBinary(_bannerData).ToString();
			using (StreamWriter sw = new StreamWriter(GetFilePath()))
			{
				sw.Write(bannerString);
			}
			ValteRixPlayerPrefs.Save();
		}
		else if (_bannerData == null)
		{
			using StreamReader sr = new StreamReader(GetFilePath());
			_bannerData = SoapHexBinary.Parse(sr.ReadToEnd()).Value;
		}
		// With no bytes available nothing is built and the callback is not invoked.
		if (_bannerData != null)
		{
			Texture2D texture2D = new Texture2D(1, 1, TextureFormat.RGBA32, mipmap: false);
			texture2D.LoadImage(_bannerData);
			texture2D.wrapMode = TextureWrapMode.Repeat;
			texture2D.filterMode = FilterMode.Bilinear;
			float aspectX = _limitArea.x / (float)texture2D.width;
			float aspectY = _limitArea.y / (float)texture2D.height;
			// Uses the width-based scale unless it would push the height past the limit. For
			// example, with a 200x100 limit and a 400x100 image, aspectX is 0.5, giving height 50,
			// so 0.5 is kept.
			float aspect = ((!(aspectX * (float)texture2D.height > _limitArea.y)) ? aspectX : aspectY);
			base.gameObject.AddComponent<MeshFilter>();
			base.gameObject.AddComponent<MeshRenderer>();
			base.gameObject.renderer.material = new Material(Shader.Find("Mobile/Particles/Alpha Blended"));
			base.gameObject.renderer.material.mainTexture = texture2D;
			SimpleSprite simpleSprite = base.gameObject.AddComponent<SimpleSprite>();
			simpleSprite.SetPixelDimensions(new Vector2(texture2D.width, texture2D.height));
			simpleSprite.SetSize(aspect * (float)texture2D.width, aspect * (float)texture2D.height);
			simpleSprite.SetBleedCompensation(Vector2.one);
			simpleSprite.UpdateUVs();
			simpleSprite.UpdateCamera();
			simpleSprite.gameObject.layer = base.gameObject.layer;
			if (EventBannerLoaded != null)
			{
				EventBannerLoaded();
			}
		}
	}

	private void OnDrawGizmos()
	{
		if (_debugGizmos)
		{
			Vector3 lossyScale = base.transform.lossyScale;
			Gizmos.color = Color.white;
			// Draws the limit area multiplied by the object's world scale.
			Gizmos.DrawWireCube(base.transform.position, new Vector3(_limitArea.x * lossyScale.x, _limitArea.y * lossyScale.y, 0f));
		}
	}
}
