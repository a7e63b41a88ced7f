/*
 * Fades the ring and paw widgets from transparent to opaque over 1.6 seconds, then jumps back and
 * repeats forever, even while the game is paused.
 */
using UnityEngine;

public class ClickHere : MonoBehaviour
{
	public UIWidget rings;
	public UIWidget paw;

    void Start()
    {
        LeanTween.value(gameObject, (x) => UpdateMarker(x), 0f, 1f, 1.6f)
            .setEase(LeanTweenType.linear)
            .setLoopClamp()
            .setRepeat(-1)
            .setUseEstimatedTime(true);
    }

    public void UpdateMarker(float val) 
    {
        rings.alpha = val;
        paw.alpha = val;
    }
}
