/*
 * Centers a 15-unit marker on a grid cell and hides it when something on layer 9 is within one
 * unit above.
 */
using UnityEngine;

public class DefaultQuadrant : MonoBehaviour {

  Vector3 position;

	public void Init(string name) {
		position = Vector3.zero;
		gameObject.name = name;
		gameObject.renderer.material.renderQueue = 999;
	}
	
	public void UpdateCoords(IntVector2 coords) {
		float quadEdge = 7.5f;						
    // Rows run toward negative z: coords (2,3) give x 37.5, z -52.5.
    position.x = (coords.x * 15) + quadEdge;		
    position.z = -(coords.y * 15) - quadEdge;		
    // Update(current position) for optimization (huge lag)
    if (gameObject.transform.position != position) {
      gameObject.transform.position = position;
      // Only a move reactivates it, since an inactive object gets no Update.
      gameObject.active = true;
    }
	}

 	public void Update() {
    Ray r = new Ray(gameObject.transform.position, Vector3.up);    
    // The mask 1<<9 tests layer 9 only.
    if (Physics.Raycast(r, 1, 1<<9))
      gameObject.active = false;
	}  

}
