/*
 * Draws one continuous Vectrosity spline through the positions handed to SetItems, rebuilding the
 * line each time. It runs in edit mode as well, so Refresh from the context menu also works in the
 * editor.
 */
using Vectrosity;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MapLineDrawer : MonoBehaviour {
	public float LineSize = 2.0f;
	public Material lineMaterial;
	
	private VectorLine line;
	[HideInInspector]
	public List<Vector3> items = new List<Vector3>();
	public Color lineColor;

	/// <summary>
	/// Width scales with screen height: a 1000 px tall screen gives 4, so LineSize 2 becomes 8.
	/// </summary>
	public static float ScreenWidthModifier {
		get { return Screen.height/250f; }
	}

	void Start () {
		
	}

	public void SetItems(List<Vector3> i) {
		items = i;
		Refresh();
	}
	
	[ContextMenu("Refresh")]
	public void Refresh() {
		// An empty list keeps any line already drawn.
		if(items.Count == 0) return;
		if(line != null) {
			line.StopDrawing3DAuto();
			VectorLine.Destroy(ref line);
			line = null;
		}
		// There are ten spline segments per point, and the array needs one more point than
		// segments. For example, 5 items give 50 segments and 51 points.
		int spline = items.Count*10;
		line = new VectorLine("Square", new Vector3[spline+1], Color.red, lineMaterial, LineSize*ScreenWidthModifier, LineType.Continuous);
		line.MakeSpline(items.ToArray(), spline, false);
		line.SetColor(lineColor);
		line.textureScale = 1.0f;
		line.Draw3D();
		
		// Parenting the line under this transform with unit scale and the same layer makes it move
		// with this object.
		line.vectorObject.transform.parent = transform;
		line.vectorObject.transform.localScale = Vector3.one;
		line.vectorObject.layer = gameObject.layer;
	}
	
	void Update () {

	}
}
