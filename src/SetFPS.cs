/*
 * Requests the inspector-set frame rate once at start.
 */
using UnityEngine;

public class SetFPS : MonoBehaviour 
{

	public int fpsTarget;
		
	void Start () 
	{
		Application.targetFrameRate = fpsTarget;
	}
}
