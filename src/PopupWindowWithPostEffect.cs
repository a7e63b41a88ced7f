/*
 * On resume, restarts a one-second repeating countdown of `delay` ticks that logs each remaining
 * second and cancels itself when it reaches zero.
 */
using UnityEngine;

public class PopupWindowWithPostEffect : PopupWindow
{
	public GUIText text;

	public int delay;
	private int currentSec;

	protected override void resume()
	{
        Util.Log("child resume");
        currentSec = delay;
        // Cancelling first keeps repeated resumes from stacking several countdowns.
        CancelInvoke("PopupPostEffect");
        InvokeRepeating("PopupPostEffect", 0, 1);

        Time.timeScale = timeScaleAfterResume;
        
	}

	private void PopupPostEffect()
	{
        Util.Log("PopupPostEffect");
		// With delay 3, the ticks log 3, 2 and 1, and the fourth tick cancels the repeat.
		if (currentSec > 0)
		{
            Util.Log(currentSec.ToString());
			currentSec--;
		}
		else
		{
			CancelInvoke("PopupPostEffect");
			Time.timeScale = timeScaleAfterResume;
		}
	}
}
