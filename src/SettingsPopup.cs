/*
 * Shows the Facebook button only while the player is not logged in, checking each time the popup
 * is enabled.
 */
using UnityEngine;

    public class SettingsPopup : MonoBehaviour
    {
        public static SettingsPopup instance;
        public GameObject facebookBtn;

        public void Awake()
        {
            instance = this;
        }

        public void OnEnable()
        {
            SetFacebookButtonVisibility();
        }

        public void SetFacebookButtonVisibility()
        {
            // Removing a handler that is not subscribed does nothing, so calling this again is
            // harmless.
            FacebookManager.sessionOpenedEvent -= SetFacebookButtonVisibility;
            NGUITools.SetActive(facebookBtn, !FacebookCatManager.instance.loggedIn);
        }
    }
