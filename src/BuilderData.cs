using System;
using UnityEngine;

/// <summary>
/// Name and look of each builder, by builder index, set in the Inspector.
/// </summary>
public class BuilderData : ScriptableObject
{
	[Serializable]
	public class BuilderCfg
	{
		[SerializeField]
		private string _name;

		[SerializeField]
		private BuilderSkin.SkinType _skinType;

		[SerializeField]
		private int _skinIndex;

		public string Name
		{
			get { return _name; }
		}

		public BuilderSkin.SkinType SkinType
		{
			get { return _skinType; }
		}

		public int SkinIndex
		{
			get { return _skinIndex; }
		}
	}

	[SerializeField]
	private BuilderCfg[] _builders;

	public BuilderCfg GetBuilderCfg(int builderIndex)
	{
		return _builders[builderIndex];
	}

	public string GetBuilderName(int builderIndex)
	{
		return _builders[builderIndex].Name;
	}
}
