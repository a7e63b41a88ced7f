using UnityEngine;

public class FixRatio : MonoBehaviour {
	/// <summary>
	/// Read once in Start. On 1920x1080 this is about 1.78.
	/// </summary>
	float ratio;

	void Start () {
		ratio = (float)Screen.width/Screen.height;
		Vector3 scale = GetComponent<GUITexture>().transform.localScale;
		// With ratio 1.78 an x scale of 1 becomes 0.5625.
		scale.x = scale.x/ratio;
		GetComponent<GUITexture>().transform.localScale = scale;
	}
	
	void Update () {
	
	}

	void OnApplicationQuit()
	{
		Vector3 scale = GetComponent<GUITexture>().transform.localScale;
		// Multiplies x by the ratio, undoing the change made in Start.
		scale.x = scale.x/(1.0f/ratio);
		GetComponent<GUITexture>().transform.localScale = scale;
	}
}
