/*
 * Provides the NGUI overlay for the tutorial: a main label, a secondary label, the pause button
 * and an animated swipe arrow. The timed ShowText and ShowGUI wait on real time, so they work
 * while timeScale is 0. ShowText hides the whole object afterwards, and ShowGUI restores the pause
 * button. ShowDirection starts an endless LeanTween that moves one arrow anchor between two
 * offsets, and UpdateValue fades the arrow in and out along the way. Update stops everything and
 * hides the overlay once life reaches 0.
 */
using UnityEngine;
using System.Collections;

public class TutorialGUI : MonoBehaviour {

	public UIWidget arrow;
	private Controller.DirectionInput direction;

	public UILabel label;
	public UIButton pauseBtn;
	public UILabel additionalLabel;

	private float alpha;

	/// <summary>
	/// -1 means no tween is running; a running tween is cancelled before a new one starts.
	/// </summary>
	private int tweenId = -1;
	private float from;
	private float to;
	private float fromLimit;
	private float toLimit;
	private float alphaStep;
	private UIRect.AnchorPoint anchor;
	/// <summary>
	/// from and to bound the anchor offset, mid is where fading reverses, and anchor is the edge
	/// being moved.
	/// </summary>
	private float mid;
	
	void Start () {
	
	}
	
	void Update () {
		if(GameAttribute.gameAttribute.life <= 0) {
			StopAllCoroutines();
			NGUITools.SetActive(gameObject, false);
		}
	}

	public void ShowText(string text, float duration) {
		additionalLabel.text = string.Empty;
		NGUITools.SetActive(arrow.cachedGameObject, false);
		// A single message uses a wider aspect ratio (4.54) than the two-label message (2.27).
		label.aspectRatio = 4.54f;
		label.text = Localization.Get(text);
		StartCoroutine(DisplayText(duration));
	}

	public void ShowText(string text, string additionalText) {
		NGUITools.SetActive(arrow.cachedGameObject, false);
		label.aspectRatio = 2.27f;
		label.text = Localization.Get(text);
		additionalLabel.text = Localization.Get(additionalText);
	}

	private IEnumerator DisplayText(float duration) {
		float currentTime = Time.realtimeSinceStartup;
		// Real time keeps the countdown running while timeScale is 0.
		while(Time.realtimeSinceStartup - currentTime < duration) {
			yield return 0;
		}
		NGUITools.SetActive(gameObject, false);
	}

	public void ShowGUI(float duration) {
		StartCoroutine(EnableGUI(duration));
	}

	private IEnumerator EnableGUI(float duration) {
		float currentTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup - currentTime < duration) {
			yield return 0;
		}
		// The pause button comes back only while the player is alive.
		NGUITools.SetActive(pauseBtn.gameObject, GameAttribute.gameAttribute.life > 0);
	}

	public void ShowDirection(Controller.DirectionInput dir) {
		label.text = Localization.Get("swipe");
		additionalLabel.text = string.Empty;
		NGUITools.SetActive(arrow.cachedGameObject, true);

		// The arrow starts fully transparent.
		alpha = 0.0f;
		arrow.color = new Color(arrow.color.r, arrow.color.g, arrow.color.b, alpha);

		// Each direction spans 300 units with mid at its centre, for example from 100 to -200 with
		// mid -50 for Left.
		switch(dir) {
		case Controller.DirectionInput.Left:
			Quaternion left = Quaternion.Euler(0.0f, 0.0f, 180.0f);
			arrow.cachedTransform.rotation = left;
			arrow.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			from = 100;
			to = -200;
			alphaStep = 0.1f;
			fromLimit = 99;
			toLimit = -199;
			anchor = arrow.leftAnchor;
			mid = -50f;
			break;
		case Controller.DirectionInput.Down:
			Quaternion down = Quaternion.Euler(0.0f, 0.0f, -90.0f);
			arrow.cachedTransform.rotation = down;
			arrow.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			from = 50;
			to = -250;
			alphaStep = 0.1f;
			fromLimit = 49;
			toLimit = -249;
			anchor = arrow.bottomAnchor;
			mid = -100f;
			break;
		case Controller.DirectionInput.Right:
			Quaternion right = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			arrow.cachedTransform.rotation = right;
			arrow.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			from = -150;
			to = 150;
			alphaStep = 0.1f;
			fromLimit = -149;
			toLimit = 149;
			anchor = arrow.leftAnchor;
			mid = 0f;
			break;
		case Controller.DirectionInput.Up:
			Quaternion up = Quaternion.Euler(0.0f, 0.0f, 90.0f);
			arrow.cachedTransform.rotation = up;
			arrow.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			from = -200;
			to = 100;
			alphaStep = 0.1f;
			fromLimit = -199;
			toLimit = 99;
			anchor = arrow.bottomAnchor;
			mid = -50f;
			break;
		}

		if(tweenId >= 0) {
			LeanTween.cancel(arrow.cachedGameObject, tweenId);
		}

		// The anchors are reset to fixed offsets so every arrow starts from the same layout before
		// the tween overwrites one of them.
		arrow.leftAnchor.absolute = -45;
		arrow.rightAnchor.absolute = 45;
		arrow.bottomAnchor.absolute = -26;
		arrow.topAnchor.absolute = 26;

		// This is a linear 1.6 s sweep repeated endlessly, with estimated time so it runs while
		// timeScale is 0.
		tweenId = LeanTween.value(arrow.cachedGameObject, UpdateValue, from, to, 1.6f).setEase(LeanTweenType.linear).setLoopClamp().setRepeat(-1).setUseEstimatedTime(true).uniqueId;
	}

	private void UpdateValue(float value) {
		anchor.absolute = (int)value;

		// Multiplying by sign(to - from) makes the arrow fade in over the first half of a sweep
		// and out over the second in every direction. For Right (-150 to 150) alpha rises below 0.
		// For Left (100 to -200) values start above -50, so the subtraction of a negative step
		// also raises it.
		if(value < mid)
			alpha += alphaStep * Mathf.Sign(to-from);
		else
			alpha -= alphaStep * Mathf.Sign(to-from);
		
		// Within one unit of either end alpha is forced to 0, so the loop restart does not flash.
		if(Mathf.Abs(value-from) < 1.0f || Mathf.Abs(value-to) < 1.0f)
			alpha = 0;

		if (alpha > 1.0f) alpha = 1.0f;
		if (alpha < 0.0f) alpha = 0.0f;

		arrow.color = new Color(arrow.color.r, arrow.color.g, arrow.color.b, alpha);
	}
}
