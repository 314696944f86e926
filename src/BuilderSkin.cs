/*
 * Chooses which accessory objects a builder model shows. Setup picks one serialized skin entry by
 * index. It switches every eye patch, glasses and mustache object on or off according to that
 * entry's flags, then renames the object after its skin type.
 */
using System;
using UnityEngine;

public class BuilderSkin : MonoBehaviour
{
	[Serializable]
	public class BuilderSkinData
	{
		[SerializeField]
		private bool _eyePatch;

		[SerializeField]
		private bool _glasses;

		[SerializeField]
		private bool _mustache;

		public bool UseEyePatch
		{
			get
			{
				return _eyePatch;
			}
		}

		public bool UseGlasses
		{
			get
			{
				return _glasses;
			}
		}

		public bool UseMustache
		{
			get
			{
				return _mustache;
			}
		}
	}

	public enum SkinType
	{
		Lincoln = 0,
		Abraham = 1
	}

	[SerializeField]
	private SkinType _builderType;

	[SerializeField]
	private GameObject[] _eyePatch;

	[SerializeField]
	private GameObject[] _glasses;

	[SerializeField]
	private GameObject[] _mustache;

	[SerializeField]
	private BuilderSkinData[] _builderSkins;

	private int _skinIndex;

	public void Setup(int skinIndex)
	{
		_skinIndex = skinIndex;
		// Indices past the end fall back to the first entry, so index 5 with three entries uses
		// entry 0. The array needs at least one entry.
		if (_skinIndex >= _builderSkins.Length)
		{
			_skinIndex = 0;
		}
		SetActive(_eyePatch, _builderSkins[_skinIndex].UseEyePatch);
		SetActive(_glasses, _builderSkins[_skinIndex].UseGlasses);
		SetActive(_mustache, _builderSkins[_skinIndex].UseMustache);
		// Concatenation appends the enum's name, giving BuilderModelLincoln or
		// BuilderModelAbraham.
		base.gameObject.name = "BuilderModel" + _builderType;
	}

	public void SetActive(GameObject[] objects, bool enable)
	{
		foreach (GameObject obj in objects)
		{
			obj.active = enable;
		}
	}
}
