/*
 * Runs the title screen's popup panels, with at most one popup open at a time. A popup fades in
 * over a fading background while the main panels are hidden, and fades out again on return.
 * ShowPopup and HidePopup share currentPopup and transitionInProgress. Opening a popup while
 * another is open first hides the old one, then reruns the show from the hide's completion
 * callback. Camera depths and culling masks switch between main and popup modes. Escape either
 * returns to the main view or raises an Android exit alert whose Yes button quits.
 */
using System.Collections.Generic;
using UnityEngine;

public class TitlePanelsManager : MonoBehaviour
{
    public GameObject controls;
    public GameObject map;
    public GameObject mapbottom;
    public GameObject settings;
    public GameObject upgrades;
    public GameObject shopStore;
    public GameObject shopStoreControls;
    public GameObject shopPack;
    public GameObject shopBoosts;
    public GameObject shopBoostsControls;
    public GameObject message;
    public GameObject messageText;
    public GameObject purchaseAccess;
    public GameObject stateSelector;
    /// <summary>
    /// These are the panels that ReturnToMain turns back on and HideMain turns off.
    /// </summary>
    private List<GameObject> main;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened manager.
    /// </summary>
    public static TitlePanelsManager instance;

    public GameObject fade;
    public GameObject background;
    private UITweener backgroundTweener;

    public Camera topCamera;
    public Camera backCamera;
    private GameObject currentPopup;
    /// <summary>
    /// Set when a popup starts fading in or out, and cleared only when a show tween finishes. While
    /// it is set, requests to hide or replace the open popup are ignored.
    /// </summary>
    private bool transitionInProgress = false;

    public float fadeDuration = 2.0f;
    public float fadeMax = 0.7f;
    public float popupDuration = 0.2f;

    /// <summary>
    /// These are layer bitmasks used as topCamera culling masks: bit 2 alone is 4, and bits 2 and 8
    /// give 4 | 256 = 260.
    /// </summary>
    public int ignoreRayCastOnly = 1 << 2;
    public int ignoreRayCastAndGround = (1 << 2) | (1 << 8);

    public int backCameraDepth = -100;
    public int topCameraDepth = 50;
    private void Awake()
    {
        NGUITools.SetActive(fade, true);
        main = new List<GameObject> { controls, mapbottom };
        // This requires a TweenAlpha on background; otherwise backgroundTweener is null and every
        // popup call fails.
        backgroundTweener = background.GetComponent<TweenAlpha>();
        instance = this;
        // Subscribed here and removed in OnDestroy, so a reloaded title scene keeps one handler.
        EtceteraAndroidManager.alertButtonClickedEvent += EtceteraAndroidManager_alertButtonClickedEvent;
    }

    private void OnDestroy()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= EtceteraAndroidManager_alertButtonClickedEvent;
    }

    /// <summary>
    /// The parameter shadows the main field. Depths are reapplied on every call, and the mask
    /// includes layer 8 only in main mode.
    /// </summary>
    private void SetCamerasProperties(bool main)
    {
        topCamera.depth = topCameraDepth;
        backCamera.depth = backCameraDepth;
        if (main)
            topCamera.cullingMask = ignoreRayCastAndGround;
        else
            topCamera.cullingMask = ignoreRayCastOnly;
    }

    /// <summary>
    /// If no popup is open, the callback runs at once. If a transition is running, nothing happens,
    /// not even the callback.
    /// </summary>
    public void ReturnToMain()
    {
        HidePopup(true,
            () =>
            {
                foreach (var o in main)
                    NGUITools.SetActive(o, true);
                NGUITools.SetActive(shopBoostsControls, false);
                NGUITools.SetActive(shopStoreControls, false);
                NGUITools.SetActive(message, false);
                ResourcePanelManager.instance.SetPlusesVisibility(true);
                SetCamerasProperties(true);
            });
    }

    public void HideMain(bool hidePluses, bool resourcesAboveBackground)
    {
        foreach (var o in main)
            NGUITools.SetActive(o, false);
        NGUITools.SetActive(controls, false);
        ResourcePanelManager.instance.SetPlusesVisibility(!hidePluses);

        ResourcePanelManager.instance.ResourcesAboveBackground(resourcesAboveBackground);
    }

    public TweenAlpha GetOrAddTweener(GameObject go)
    {
        // The component is reused on later calls, which is why the hide and show code registers
        // one-shot callbacks on it.
        TweenAlpha tweener = NGUITools.AddMissingComponent<TweenAlpha>(go);
        tweener.ignoreTimeScale = true;
        tweener.from = 0.0f;
        tweener.to = 1.0f;
        tweener.duration = popupDuration;
        tweener.enabled = true;

        return tweener;
    }

    /// <summary>
    /// There are three cases: an idle open popup fades out, no popup runs OnComplete immediately,
    /// and an open popup mid-transition drops the request.
    /// </summary>
    private void HidePopup(bool toMain, EventDelegate.Callback OnComplete)
    {
        if (currentPopup != null && !transitionInProgress)
        {
            transitionInProgress = true;

            // This is captured locally so the callback deactivates this exact popup.
            var popup = currentPopup;

            EventDelegate.Callback deactivatePopup = () =>
            {
                NGUITools.SetActive(popup, false);
                currentPopup = null;
                // Only a full return to main fades the background out; switching popups keeps it
                // showing.
                if (toMain)
                    backgroundTweener.PlayReverse();
            };

            var tweener = GetOrAddTweener(popup);

            // The true flag makes both callbacks one-shot. deactivatePopup is registered first, so
            // currentPopup is already null when a chained ShowPopup runs.
            EventDelegate.Add(tweener.onFinished, deactivatePopup, true);
            EventDelegate.Add(tweener.onFinished, OnComplete, true);

            // Reversing and then resetting makes the fade run from full opacity down to zero.
            tweener.PlayReverse();
            tweener.ResetToBeginning();
        }
        else if (currentPopup == null)
        {
            OnComplete();
        }
    }

    /// <summary>
    /// With nothing open, the popup starts fading in. With an idle popup open, that popup is hidden
    /// and this call repeats afterwards. Mid-transition, the call is ignored.
    /// </summary>
    private void ShowPopup(GameObject go, bool hidePluses, bool resourcesAboveBackground, EventDelegate.Callback OnCompleteExt)
    {
        if (currentPopup == null)
        {
            transitionInProgress = true;
            SetCamerasProperties(false);

            currentPopup = go;

            backgroundTweener.PlayForward();
            backgroundTweener.enabled = true;
            NGUITools.SetActive(backgroundTweener.gameObject, true);

            var tweener = GetOrAddTweener(go);

            tweener.PlayForward();
            tweener.ResetToBeginning();

            // This is registered before OnCompleteExt, so the flag is already clear when the
            // caller's callback runs.
            EventDelegate.Callback onCompleteSelf = () => { transitionInProgress = false; };


            EventDelegate.Add(tweener.onFinished, onCompleteSelf, true);

            EventDelegate.Add(tweener.onFinished, OnCompleteExt, true);

            HideMain(hidePluses, resourcesAboveBackground);

            tweener.enabled = true;

            NGUITools.SetActive(go, true);
        }
        else if (!transitionInProgress)
        {
            EventDelegate.Callback callback = () =>
            {
                ShowPopup(go, hidePluses, resourcesAboveBackground, OnCompleteExt);
            };
            HidePopup(false, callback);
        }

    }

    public void ShowSettings()
    {
        ShowPopup(settings, true, false, () => { });
    }

    public void ShowShop()
    {
        // The store time check runs before the popup is requested.
        StoreKitExternalManager.instance.CheckTime();

        ShowShopCall();
    }

    public void ShowShopCall()
    {
        ShowPopup(shopStore, true, true,
             () =>
             {
                 NGUITools.SetActive(shopBoostsControls, false);
                 NGUITools.SetActive(shopStoreControls, true);
             });

        // The error is checked right after the shop starts fading in, not after the fade ends.
        if (StoreKitExternalManager.isError)
        {
            StoreKitExternalManager.instance.showError();
        }
    }

    /// <summary>
    /// This bypasses ShowPopup, so currentPopup is unchanged; ReturnToMain is what hides the
    /// message again.
    /// </summary>
    public void ShowMessage(string text)
    {
        messageText.GetComponent<UILabel>().text = text;
        NGUITools.SetActive(message, true);
    }

    public void ShowBoosts()
    {
        ShowPopup(shopBoosts, false, true, () =>
        {
            NGUITools.SetActive(shopBoostsControls, true);
            NGUITools.SetActive(shopStoreControls, false);
        });
    }

    public void ShowUpgrades()
    {
        ShowPopup(upgrades, false, true, () => { });
    }

    public void ShowPurchaseAccess()
    {
        ShowPopup(purchaseAccess, false, true, () => { });
    }

    public void ShowStateSelector()
    {
        ShowPopup(stateSelector, true, false, () => { });
    }

    public void CameraFade()
    {
        var tween = fade.GetComponent<TweenAlpha>();
        // The tween is disabled while it is reconfigured, then restarted from 0 to fadeMax over
        // fadeDuration.
        tween.enabled = false;
        tween.from = 0.0f;
        tween.to = fadeMax;
        tween.duration = fadeDuration;
        tween.ResetToBeginning();
        tween.PlayForward();
        tween.enabled = true;
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (currentPopup != null)
            {
                ReturnToMain();
            }
            else
            {
                // This is reached only when no popup is open; the answer arrives through the alert
                // event handler.
                EtceteraAndroid.showAlert(Localization.Get("Exit.Title"), Localization.Get("Exit.Confirm"), Localization.Get("Exit.Yes"), Localization.Get("Exit.No"));
            }

        }
    }
    private void EtceteraAndroidManager_alertButtonClickedEvent(string caption)
    {
        // The caption is matched against the localized Yes text; any other button does nothing.
        if (caption == Localization.Get("Exit.Yes"))
        {
            Application.Quit();
        }
    }
}
