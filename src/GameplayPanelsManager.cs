/*
 * Runs the gameplay screen's popups. Only one popup is open at a time, tracked in currentPopup,
 * and each fades in or out with its own alpha tween while a shared background tween dims or undims
 * the scene. Calling ShowPopup while another popup is open first closes that popup through
 * HidePopup, then reopens from the hide's finish callback. transitionInProgress and the tapHandler
 * object are set while a tween runs. The first mission opens with the comic, while later missions
 * wait for GamePlayFade to call AfterInitialFade. returnToBeforeLevelStart decides whether leaving
 * the shop goes back to the pre-level popup or the pre-end popup.
 */
using System.Collections.Generic;

using UnityEngine;

public class GameplayPanelsManager : MonoBehaviour {
	public GameObject beforeLevelStart;
	public GameObject comix;
	public GameObject beforeLevelEnd;
	public GameObject levelEnd;
	public GameObject paused;
	public GameObject countdown;
	public GameObject resources;
	public GameObject shopStore;
	public GameObject shopPack;
	public GameObject shopBoosts;
	public GameObject shopStoreControls;
	public GameObject shopBoostsControls;
	public GameObject difficultySelector;
	public GameObject gameplayProgress;
	public GameObject background;
	public GameObject activeBoosters;
	public GameObject progressBars;
	public GameObject pauseBtn;
	public GameObject magicBox;
	public GameObject rateApp;
	public GameObject message;
	public GameObject messageText;
	public GameObject stateSelector;

	UITweener backgroundTweener;
	public GameObject fade;

	public float fadeDuration = 2f;
	public float fadeMax = 0.7f;
	public float popupDuration  = 0.2f;

	private List<GameObject> main;

	public static GameplayPanelsManager instance;
	GameObject currentPopup;
	bool transitionInProgress;
	bool returnToBeforeLevelStart = true;

	public GameObject tapHandler;

	/// <summary>
	/// Secured preference key set to 1 when the first mission opens with the comic.
	/// </summary>
	public static readonly string comicsShownKey = "comicsShown";

	void Start()
	{
		// Play controls that HideMain turns off whenever a popup opens and ShowGamePlay turns back
		// on.
		main = new List<GameObject> (new GameObject [] {activeBoosters, pauseBtn});
		backgroundTweener = background.GetComponent <TweenAlpha>();
		instance = this;
		// Mission index 0 opens the comic at once; any later mission only activates the background
		// and waits for AfterInitialFade.
		if (MissionManager.Instance.Current.missionIndex == 0) {
			PlayerPrefsSecured.SetInt(comicsShownKey, 1);
			ShowComix();
		} else {
			NGUITools.SetActive(background, true);
		}
	}

	public void AfterInitialFade()
	{
		// Mission 0 is skipped here because Start already opened the comic.
		if (MissionManager.Instance.Current.missionIndex > 0) {
			ShowBeforeLevelStart();
		}
	}

	public void ShowComix()
	{
		ShowPopup(comix, false, false, () => { });
	}

	public void ShowBeforeLevelStart()
	{
		Mission m = MissionManager.Instance.Current;
		// An unfinished first mission skips the popup and starts play directly through StartDelay.
		if (m.missionIndex == 0 && !m.IsMissionCompleted) {
			beforeLevelStart.GetComponent <StartDelay>().StartPlay();
		} else {
			NGUITools.SetActive (resources, true);
			// Difficulty choice is offered only once the current mission is completed.
			NGUITools.SetActive(difficultySelector, MissionManager.Instance.Current.IsMissionCompleted);
			MissionProgressBar.instance.HideProgressBar();
			ShowPopup(beforeLevelStart, false, true, () => { });
		}
	}
	public void ShowGamePlay()
	{
		// From now on, leaving the shop returns to the pre-end popup instead of the pre-level one.
		returnToBeforeLevelStart = false;
		// toMain also undims the background. When the popup fades out, play controls, resources
		// without plus buttons and the progress bar come back, with milk hidden.
		HidePopup(true, () =>
			{
				foreach (GameObject go in main) 
					NGUITools.SetActive(go, true);
				NGUITools.SetActive (resources, true);
				ResourcePanelManager.instance.SetPlusesVisibility(false);
				ResourcePanelManager.instance.ShowMilk(false);
				MissionProgressBar.instance.ShowProgressBar();
			});
	}
	public void ShowPaused()
	{
		ShowPopup(paused, true, true, () => { });
	}
	public void ShowCountDown()
	{
		// The last argument plays the background tween in reverse, so the countdown runs over an
		// undimmed scene.
		ShowPopup(countdown, true, true, () => { }, true);
	}


	public void ReturnFromShop()
	{
		NGUITools.SetActive (shopBoostsControls, false);
		NGUITools.SetActive (shopStoreControls, false);

		if (returnToBeforeLevelStart) {
			ShowBeforeLevelStart();
		} else {
			ShowBeforeLevelEnd();
		}
	}

	public void ShowBeforeLevelEnd()
	{
		ResourcePanelManager.instance.ShowMilk(false);
		MissionProgressBar.instance.ShowProgressBar();
		SetPauseButtonVisibility(false);
		ShowPopup(beforeLevelEnd, true, true, () => { });
	}
	public void ShowLevelEnd()
	{
		NGUITools.SetActive (resources, false);
		MissionProgressBar.instance.HideProgressBar();
		ShowPopup(levelEnd, false, true, () => { });
	}

	public void ShowMagicBox()
	{
		MissionProgressBar.instance.HideProgressBar();
		ActiveBoosters.instance.HideActiveBoosters();
		Boosters.OffAllBoosters();
		GameAttribute.gameAttribute.MysteryBoxUI = true;
		NGUITools.SetActive (resources, false);
		ShowPopup(magicBox, false, false, () => { }, true);

		// Camera tweens are cancelled first so they cannot overwrite the camera placement below.
		LeanTween.cancel (Camera.main.gameObject);

		MysteryBox mysteryBox = magicBox.GetComponent <MysteryBox>();

		// The current camera position, rotation and field of view are stored on MysteryBox, then
		// the camera moves to an offset from the box.
		mysteryBox.prevCameraPos = Camera.main.transform.position;
		mysteryBox.prevCameraRotation = Camera.main.transform.rotation;
		mysteryBox.prevCameraFOV = Camera.main.fieldOfView;
		Camera.main.transform.position = magicBox.transform.position + mysteryBox.cameraPos;
		Camera.main.transform.rotation = mysteryBox.cameraRotation;
		Camera.main.fieldOfView = mysteryBox.cameraFOV;

	}

	public void ShowRateApp()
	{
		GameAttribute.gameAttribute.RateAppUI = true;
		NGUITools.SetActive (resources, false);
		MissionProgressBar.instance.HideProgressBar();
		ShowPopup(rateApp, false, true, () => { });
	}

	public void ShowMessage(string text)
	{
		messageText.GetComponent <UILabel>().text = text;
		NGUITools.SetActive (message, true);
	}

	/// <summary>
	/// Called on every popup open; hidePluses true turns the resource plus buttons off.
	/// </summary>
	private void HideMain(bool hidePluses, bool resourcesAboveBackground)
	{
		foreach (GameObject go in main)
			NGUITools.SetActive (go, false);
		ResourcePanelManager.instance.SetPlusesVisibility(!hidePluses);
		ResourcePanelManager.instance.ResourcesAboveBackground(resourcesAboveBackground);
	}

	public TweenAlpha GetOrAddTweener(GameObject go)
	{
		// Reuses an existing TweenAlpha or adds one, then resets it to a 0 to 1 fade over
		// popupDuration that ignores time scale, so it still runs while the game is paused.
		TweenAlpha tweener = NGUITools.AddMissingComponent <TweenAlpha>(go);
		tweener.ignoreTimeScale = true;
		tweener.from = 0;
		tweener.to = 1.0f;
		tweener.duration = popupDuration;
		return tweener;
	}

	/// <summary>
	/// With a popup open and no tween running, it fades that popup out, and toMain also undims the
	/// background. With no popup open, toMain plays the background tween in reverse before
	/// OnComplete, and otherwise OnComplete runs at once. With a popup open during a transition,
	/// the call does nothing, and OnComplete never runs.
	/// </summary>
	private void HidePopup(bool toMain, EventDelegate.Callback OnComplete)
	{
		if (currentPopup != null && !transitionInProgress)
		{
			transitionInProgress = true;

			NGUITools.SetActive (tapHandler, true);
			// Captured locally because the callback clears currentPopup.
			GameObject popup = currentPopup;
			EventDelegate.Callback toFade = () => 
			{
				NGUITools.SetActive(popup, false);
				currentPopup = null;
				if (toMain) {
					backgroundTweener.PlayReverse ();
					backgroundTweener.enabled = true;
					NGUITools.SetActive (tapHandler, false);
				}
			};
			TweenAlpha tweener = GetOrAddTweener(popup);
			// Both callbacks are one-shot, so they are removed after the fade finishes once.
			EventDelegate.Add(tweener.onFinished, toFade, true);
			EventDelegate.Add(tweener.onFinished, OnComplete, true);

			// Played in reverse and then reset, the tween restarts from full alpha and fades to 0.
			tweener.PlayReverse ();
			tweener.ResetToBeginning ();

		} else if (currentPopup == null)
		{
			if (toMain)	
			{
				EventDelegate.Add(backgroundTweener.onFinished, OnComplete, true);
				backgroundTweener.PlayReverse ();
				backgroundTweener.ResetToBeginning ();
			}
			else
			{
				OnComplete();
			}
		}
	}

	/// <summary>
	/// With no popup open, it marks a transition, dims the background (or undims it when
	/// disableBackground is set), fades go in from 0 and hides the main controls. OnCompleteExt
	/// runs when that fade ends. With another popup open and idle, it closes that popup and retries
	/// from the hide callback. A request made during a transition is dropped.
	/// </summary>
	private void ShowPopup(GameObject go, bool hidePluses, bool resourcesAboveBackground,
		EventDelegate.Callback OnCompleteExt, bool disableBackground = false)
	{
		if (currentPopup == null) {
			transitionInProgress = true;

			NGUITools.SetActive (tapHandler, true);
			currentPopup = go;

			if( !disableBackground )
				backgroundTweener.PlayForward ();
			else
				backgroundTweener.PlayReverse ();
			backgroundTweener.enabled = true;

			NGUITools.SetActive(backgroundTweener.gameObject, true);

			TweenAlpha tweener = GetOrAddTweener(go);
			// Kept disabled while it is reset and callbacks are attached, and enabled only after
			// go is active.
			tweener.enabled = false;
			tweener.PlayForward ();
			tweener.ResetToBeginning ();
			
			EventDelegate.Callback OnComplete = () => 
			{
				transitionInProgress = false;
				NGUITools.SetActive (tapHandler, false);
			};
			EventDelegate.Add(tweener.onFinished, OnComplete, true);
			EventDelegate.Add(tweener.onFinished, OnCompleteExt, true);

			HideMain(hidePluses, resourcesAboveBackground);

			NGUITools.SetActive(go, true);
			tweener.enabled = true;

		} else if (!transitionInProgress)
		{
			EventDelegate.Callback showAfterHide = () => {
				ShowPopup(go, hidePluses, resourcesAboveBackground, OnCompleteExt, disableBackground);
			};
			// toMain false leaves the background dimmed between the two popups.
			HidePopup(false, showAfterHide);
		}
	}

	public void ShowShop()
	{
		StoreKitExternalManager.instance.CheckTime ();
		StartDelay sd = beforeLevelStart.GetComponent <StartDelay>();
		// Interrupts the pre-level StartDelay before the shop opens.
		sd.Interrupt ();

		ShowShopCall ();
	}

	public void ShowShopCall()
	{
		ResourcePanelManager.instance.ShowMilk(true);
		MoneyManager.instance.UpdateLabels();
		MissionProgressBar.instance.HideProgressBar();
		ShowPopup(shopStore, true, true, () => 
			{
				NGUITools.SetActive (shopBoostsControls, false);
				NGUITools.SetActive (shopStoreControls, true);
			}
		);

		// Checked after the popup request, so any stored store error is shown over the shop.
		if (StoreKitExternalManager.isError) {
			StoreKitExternalManager.instance.showError();
		}
	}
	public void ShowBoosts()
	{
		ShowPopup(shopBoosts, false, true, () =>
			{
				NGUITools.SetActive(shopBoostsControls, true);
				NGUITools.SetActive(shopStoreControls, false);
			}
		);
	}

	public void SetPauseButtonVisibility(bool visible)
	{
		NGUITools.SetActive (pauseBtn, visible);
	}

	public void ShowStateSelector()
	{
		ShowPopup(stateSelector, true, false, () => { });
	}

	void Update()
	{
		// Escape acts as back. From either shop it returns to the previous popup, and from pause
		// it starts the countdown. From level end it calls BackClick, except in an unfinished
		// first mission, and on the mystery box it sends the box a click.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (currentPopup == shopStore || currentPopup == shopBoosts) {
				ReturnFromShop();
			} else if (currentPopup == paused) {
				ShowCountDown();

			} else if (currentPopup == levelEnd) {
				Mission m = MissionManager.Instance.Current;
				if (m.missionIndex == 0 && !m.IsMissionCompleted) {
					
				} else {
					levelEnd.GetComponent <LevelEnd>().BackClick();
				}

			} else if (currentPopup == magicBox) {
				magicBox.GetComponent <MysteryBox>().OnClick();
			}

		}
	}
}
