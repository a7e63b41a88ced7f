/*
 * Draws a sphere of radius 0.1 in the given color at this object's position in the editor.
 */
using UnityEngine;

public class PointSelection : MonoBehaviour {

	public Color	color;

	public void OnDrawGizmos()
	{
		Gizmos.color = color;
		Gizmos.DrawSphere (transform.position, 0.1f);
	}

}
