/*
 * Base for components that build a character's visuals: target is taken from a sibling
 * CharController in Awake or passed to Init, and Start calls the subclass's Refresh once.
 */
using UnityEngine;


public abstract class CharacterModelBase : MonoBehaviour
{
	private void Awake()
	{
		this.target = base.GetComponent<CharController>();
	}

	public virtual void Init(CharController charController, GameObject modelInstance)
	{
		this.target = charController;
		this._modelInstance = modelInstance;
	}

	private void Start()
	{
		this.Refresh();
	}

	public abstract void Refresh();

	protected CharController target;
	protected GameObject _modelInstance;
}
