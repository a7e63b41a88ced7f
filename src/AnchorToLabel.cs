/*
 * Keeps this widget beside a label's printed text by resetting its left or right anchor from the
 * text width, at most once per frame, in the editor as well as in play. Labels that are neither
 * left- nor right-aligned leave the anchors as they are.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIRect))]
public class AnchorToLabel : MonoBehaviour 
{
    private UIRect rect;
    private int mUpdateFrame = -1;
    public UILabel Label;
    public float Offset = 0;

	private void Awake () 
    {
        rect = GetComponent<UIRect>();
    }

    private void Update () 
    {
        if (rect == null || Label == null) return;

        int frame = Time.frameCount;

        if (mUpdateFrame == frame)
        {
            return;
        }
        mUpdateFrame = frame;

        // The shared font scale is set to the label's size ratio before printedSize is read; for
        // example, fontSize 30 over a default of 20 gives 1.5.
        NGUIText.fontScale = (float)Label.fontSize / Label.defaultFontSize;
        switch(Label.alignment)
        {
            case NGUIText.Alignment.Left:
            {
                rect.leftAnchor.Set(0, Label.printedSize.x + Offset);
            }break;

            case NGUIText.Alignment.Right:
            {
                rect.rightAnchor.Set(0.5f, -Label.printedSize.x + Offset);
            }break;
                       
            default: return;
        }

        rect.UpdateAnchors();
	}
}
