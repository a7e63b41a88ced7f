/*
 * When clicked, shows or hides the window according to the chosen action, and pauses or resumes
 * the game by setting Time.timeScale. Subclasses can override resume.
 */
using UnityEngine;

public class PopupWindow : MonoBehaviour
{
	public enum popupAction
	{
		SHOW_POPUP,
		HIDE_POPUP
	}

	public GameObject window;
	public popupAction action;
	protected float timeScaleAfterResume = 1;

	/// <summary>
	/// SHOW_POPUP gives true and HIDE_POPUP gives false.
	/// </summary>
	private bool getActive()
	{
		bool currentActive = true;

		switch (action)
		{
			case popupAction.SHOW_POPUP:
				currentActive = true;
				break;

			case popupAction.HIDE_POPUP:
				currentActive = false;
				break;
		}

		return currentActive;
	}

	private void pause()
	{
        Util.Log("base pause");
        Time.timeScale = 0;
	}

	protected virtual void resume()
	{
        Util.Log("base resume");
        Time.timeScale = timeScaleAfterResume;
	}

	private void OnMouseUpAsButton()
	{
		bool active = getActive();

		// OnMouseUpAsButton fires only when the mouse is released over the same collider it was
		// pressed on.
		window.SetActive(active);

		if (active)
		{
			pause();
		}
		else
		{
			resume();
		}
	}
}
