/*
 * Makes the attached camera sort transparent objects orthographically and turns off occlusion
 * culling, also in edit mode.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class OrthographicCamera : MonoBehaviour
{
	void Awake()
	{
		camera.transparencySortMode = TransparencySortMode.Orthographic;
		camera.useOcclusionCulling = false;
	}
}
