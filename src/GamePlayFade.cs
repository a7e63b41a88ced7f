/*
 * Fades this object's TweenAlpha from 0 to 1 over fadeDuration when CameraFade is called; at the
 * end of the fade, AfterFade clears the tween delay and tells GameplayPanelsManager the initial
 * fade is over.
 */
using UnityEngine;

public class GamePlayFade : MonoBehaviour 
{
	public float fadeDuration = 2.0f;

	public static GamePlayFade instance;
	TweenAlpha tweener;

	void Awake()
	{
		tweener = GetComponent <TweenAlpha>();
		instance = this;
		// The once flag defaults to true, so AfterFade fires only on the first finished fade.
		AddOnFinished(AfterFade);
	}

	public void AddOnFinished(EventDelegate.Callback onFinished, bool once = true)
	{
		EventDelegate.Add(tweener.onFinished, onFinished, once);
	}

	public void CameraFade()
	{
		TweenAlpha fade = GetComponent <TweenAlpha>();
		fade.enabled = false;
		fade.from = 0;
		fade.to = 1.0f;
		fade.duration = fadeDuration;

		fade.ResetToBeginning();
		fade.enabled = true;
	}


	public void AfterFade()
	{
		tweener.delay = 0.0f;
		GameplayPanelsManager.instance.AfterInitialFade();
	}
}
