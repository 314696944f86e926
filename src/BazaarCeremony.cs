/*
 * Holds the scene references a ceremony run needs: animation clips, the white flash, panels,
 * anchors and two tables of chest setups. The wrapper classes read these fields directly. They
 * look up _cerimonyContainers by asset type or index _giftCerimonyContainers by gift reason, then
 * call CreateContent to spawn the chest.
 */
using System;
using UnityEngine;

public class BazaarCeremony : MonoBehaviour
{
	[Serializable]
	public class CerimonyContainers
	{
		public BazaarAsset _type;

		public ResourcesAsset _modelAsset;

		public GameObject _background;

		public BazaarAsset Type
		{
			get
			{
				return _type;
			}
		}

		/// <summary>
		/// Spawns new copies of the model prefab and the background and parents each to its anchor
		/// with its local transform reset. Both copies take the model anchor's layer. Only the
		/// model's LootContainerModel is returned, so the background can be reached only through
		/// its anchor.
		/// </summary>
		public LootContainerModel CreateContent(Transform containerModelAnchor, Transform backgroundAnchor)
		{
			LootContainerModel component = (UnityEngine.Object.Instantiate(_modelAsset.LoadPrefab()) as GameObject).GetComponent<LootContainerModel>();
			Hierarchy.ParentToAndResetLocals(component.transform, containerModelAnchor);
			Hierarchy.SetLayerRecursively(component.gameObject, containerModelAnchor.gameObject.layer);
			GameObject gameObject = UnityEngine.Object.Instantiate(_background) as GameObject;
			Hierarchy.ParentToAndResetLocals(gameObject.transform, backgroundAnchor);
			Hierarchy.SetLayerRecursively(gameObject.gameObject, containerModelAnchor.gameObject.layer);
			return component;
		}
	}

	public AnimationClip _startAnimationClip;

	public AnimationClip _endAnimationClip;

	public Animation _whiteFlash;

	public GameObject _endMessagePrefab;

	public BazaarCerimonyCharacter _characterPainel;

	public BazaarCerimonyContentPack _contentItemPainel;

	public BazaarCerimonyScrollContentPack _contentScrollPanel;

	public GameObject _containerPainel;

	public Transform _containerModelAnchor;

	public Transform _containerBackgroundAnchor;

	public GameObject _backgroundFader;

	public float _delayPerCharacter = 0.25f;

	public CerimonyContainers[] _cerimonyContainers;

	public CerimonyContainers[] _giftCerimonyContainers;

	private LootContainerModel _modelContainerInstance;
}
