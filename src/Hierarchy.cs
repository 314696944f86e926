using UnityEngine;

/// <summary>
/// Helpers on the transform tree: parenting with reset locals, activity, layers and single position
/// components.
/// </summary>
public static class Hierarchy
{
	/// <summary>
	/// The child keeps no offset, rotation or scale of its own under the new parent.
	/// </summary>
	public static void ParentToAndResetLocals(this Transform child, Transform parent)
	{
		child.parent = parent;
		child.localPosition = Vector3.zero;
		child.localRotation = Quaternion.identity;
		child.localScale = Vector3.one;
	}

	/// <summary>
	/// ParentToAndResetLocals with the parent first; either side may be a GameObject or a component.
	/// </summary>
	public static void Hang(this Object parent, Object child)
	{
		ParentToAndResetLocals(TransformOf(child), TransformOf(parent));
	}

	public static GameObject CreateChild(GameObject parent, string name = "GameObject")
	{
		GameObject child = new GameObject(name);
		ParentToAndResetLocals(child.transform, parent.transform);
		child.layer = parent.layer;
		return child;
	}

	public static T CreateChildWithComponent<T>(GameObject parent) where T : Component
	{
		return CreateChild(parent, typeof(T).Name).AddComponent<T>();
	}

	public static T GetOrAddComponent<T>(Object target) where T : Component
	{
		GameObject gameObject = TransformOf(target).gameObject;
		T component = gameObject.GetComponent<T>();
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}

	/// <summary>
	/// Only switches when the state differs, so an object already in that state is left alone.
	/// </summary>
	public static void EnsureGameObjectActivity(Object target, bool active)
	{
		GameObject gameObject = TransformOf(target).gameObject;
		if (gameObject.active != active)
		{
			gameObject.SetActiveRecursively(active);
		}
	}

	public static void EnsureGameObjectsActivity(Object[] targets, bool active)
	{
		foreach (Object target in targets)
		{
			EnsureGameObjectActivity(target, active);
		}
	}

	public static void SetLayerRecursively(this GameObject gameObject, CollisionLayers layer)
	{
		SetLayerRecursively(gameObject, (int)layer);
	}

	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	/// <summary>
	/// Depth-first search below root; null when no descendant has that name.
	/// </summary>
	public static Transform FindChildTransformByName(Transform root, string name)
	{
		foreach (Transform child in root)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindChildTransformByName(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static Transform GetRoot(Transform transform)
	{
		return transform.root;
	}

	/// <summary>
	/// Destroys every child of parent.
	/// </summary>
	public static void Infanticide(Transform parent)
	{
		foreach (Transform child in parent)
		{
			Object.Destroy(child.gameObject);
		}
	}

	public static void PositionZ(this Transform transform, float z)
	{
		Vector3 position = transform.position;
		transform.position = new Vector3(position.x, position.y, z);
	}

	public static void LocalPositionX(this Transform transform, float x)
	{
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(x, position.y, position.z);
	}

	public static void LocalPositionY(this Transform transform, float y)
	{
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(position.x, y, position.z);
	}

	public static void LocalPositionZ(this Transform transform, float z)
	{
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(position.x, position.y, z);
	}

	/// <summary>
	/// A destroyed GameObject compares equal to null yet is still a GameObject, so the type is tested, not the value.
	/// </summary>
	private static Transform TransformOf(Object target)
	{
		return target is GameObject ? ((GameObject)target).transform : ((Component)target).transform;
	}
}
