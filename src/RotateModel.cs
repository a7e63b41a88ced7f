/*
 * Spins this object about its Y axis by rotationSpeed degrees every frame.
 */
using UnityEngine;

public class RotateModel : MonoBehaviour {
	
	public float rotationSpeed=1;
	void Start() {
		
	}
	
	void Update () {
		
		transform.Rotate (new Vector3(0f,rotationSpeed,0f));
	}
}
