/*
 * Shows only the icon whose element matches a given damage element or a pet's element, and hides
 * the rest by scaling them to zero.
 */
using System;
using UnityEngine;

public class ElementDisplay : MonoBehaviour
{
	[Serializable]
	public class ElementUI
	{
		[SerializeField]
		private DamageElement _element;

		[SerializeField]
		private GameObject _icon;

		public DamageElement Element
		{
			get
			{
				return _element;
			}
		}

		/// <summary>
		/// Hides the icon by scaling it to zero rather than deactivating it, so the icon object
		/// stays active.
		/// </summary>
		public void SetVisible(bool visible)
		{
			float x;
			if (visible)
			{
				Vector3 one = Vector3.one;
				x = one.x;
			}
			else
			{
				x = 0f;
			}
			_icon.transform.localScale = new Vector3(x, visible ? Vector3.one.y : 0f, visible ? Vector3.one.z : 0f);
		}
	}

	[SerializeField]
	private ElementUI[] _elementFrames;

	public void ShowElement(DamageElement element)
	{
		ElementUI[] elementFrames = _elementFrames;
		foreach (ElementUI elementUI in elementFrames)
		{
			// Every frame with a matching element is shown.
			elementUI.SetVisible(elementUI.Element == element);
		}
	}

	public void ShowElement(PetType petType)
	{
		ShowElement(TBTable.Info.Set.GetPetElement(petType));
	}
}
