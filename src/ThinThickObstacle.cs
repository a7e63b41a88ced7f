/*
 * Shows exactly one variant of the obstacle: the thick object when Activate gets true, the thin
 * one otherwise.
 */
using UnityEngine;

public class ThinThickObstacle : MonoBehaviour {
	public GameObject thinObject;
	public GameObject thickObject;
	
	public void Activate(bool isThick) {
		thinObject.SetActive(!isThick);
		thickObject.SetActive(isThick);
	}
}
