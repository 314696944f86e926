/*
 * At Start, merges the meshes of this object and its children into one mesh per shared material.
 * Each enabled renderer that has a mesh adds one instance per material, moved into this object's
 * local space, and the renderer is then disabled. If only one material results, the combined mesh
 * goes on this object's own MeshFilter and renderer. Otherwise each material gets its own child
 * called "Combined mesh".
 */
using UnityEngine;
using System.Collections; 


// Combines all children meshes, and adds a MeshFilter, MeshRenderer.
// The script is attached to the parent and uses its renderer's material.
[AddComponentMenu ("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour 
{
	public bool generateTriangleStrips = true;

	void Start () 
	{
		// GetComponentsInChildren includes this object's own MeshFilter as well.
		Component[] filters  = GetComponentsInChildren (typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		Hashtable materialToMesh = new Hashtable();
				
		for (int i=0;i<filters.Length;i++) 
		{
			MeshFilter filter =  (MeshFilter)filters[i];
			Renderer curRenderer = filters[i].renderer;
			MeshCombineUtility.MeshInstance instance =  new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;
			
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) 
			{
				// The world-to-local matrix of this object times the child's local-to-world matrix
				// puts the child's vertices in this object's local space.
				instance.transform = myTransform * filter.transform.localToWorldMatrix;
				Material[] materials = curRenderer.sharedMaterials;
				
				for (int m=0;m<materials.Length;m++) 
				{
					// Clamps to the last submesh, so a renderer with 3 materials on a 2-submesh
					// mesh maps material 2 onto submesh 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
					// The Hashtable groups instances by material; a null lookup means this
					// material is seen for the first time.
					ArrayList objects = (ArrayList)materialToMesh[materials[m]];
				
					if (objects != null) 
					{
						objects.Add(instance);
					}
					else 
					{
	 					objects = new ArrayList ();
						objects.Add(instance);
						materialToMesh.Add(materials[m], objects);
					}
				}
				
				curRenderer.enabled = false;
			}
		}
		
		foreach (DictionaryEntry de in materialToMesh) 
		{
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray (typeof(MeshCombineUtility.MeshInstance));
			
			 if(materialToMesh.Count == 1) 
			 {
				
				if (GetComponent (typeof(MeshFilter)) == null)
					gameObject.AddComponent (typeof(MeshFilter));
								
				if (!GetComponent ("MeshRenderer"))
					gameObject.AddComponent ("MeshRenderer");
	
				MeshFilter filter = (MeshFilter)GetComponent (typeof(MeshFilter));
				filter.mesh =  MeshCombineUtility.Combine (instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			else 
			{
				// create child object since we are here
				GameObject go = new GameObject ("Combined mesh");

				// The child gets an identity local transform, so the vertices, already in the
				// parent's local space, line up.
				go.transform.parent = transform;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localPosition = Vector3.zero;
                

				go.AddComponent (typeof(MeshFilter));
				go.AddComponent ("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter filter = (MeshFilter)go.GetComponent (typeof(MeshFilter));
				filter.mesh =  MeshCombineUtility.Combine (instances, generateTriangleStrips);
			}
		}
	}
}
