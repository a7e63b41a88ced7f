/*
 * Shows and hides the settings object through NGUI's activation helper.
 */
using UnityEngine;

public class TitleGUI : MonoBehaviour {

	public GameObject settings;

	public void ShowSettings() {
		NGUITools.SetActive(settings, true);
	}

	public void HideSettings() {
		NGUITools.SetActive(settings, false);
	}
}
