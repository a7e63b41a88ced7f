/*
 * Counts down when the pause is lifted. Enabling it unpauses the game, starts the countdown
 * coroutine and tweens Time.timeScale from 0 to 1 over three seconds. The final Go step sets the
 * scale to 1 and shows gameplay, and an app pause part way through cancels both and returns to the
 * paused panel.
 */
using UnityEngine;
using System.Collections;

public class PauseCountdown : MonoBehaviour {

    public GameObject pauseButton;
    public UILabel label, startInLabel;
    public int delayBeforeStart = 3;
    public int delayStep = 1;
    public string goText = "GO";

    int current = 0;
	
	void Start () {}

    void OnEnable()
    {
        current = delayBeforeStart;
        StartCoroutine(Countdown());
        GameAttribute.gameAttribute.pause = false;

        // The tween uses estimated time because the time scale starts at zero, where scaled time
        // would not advance.
        timeScaleTweenId = LeanTween.value(Controller.instace.gameObject, UpdateTimeScale, 0f, 1f, 3f).setEase(LeanTweenType.linear).setUseEstimatedTime(true).uniqueId;

    }

    int timeScaleTweenId = -1;

    private void UpdateTimeScale(float scale)
    {
        Time.timeScale = scale;
    }

    IEnumerator Countdown()
    {
        float start = Time.realtimeSinceStartup;
        // With delayBeforeStart 3 and delayStep 1, this shows 3, 2, 1 for about a second each;
        // with a step of 2, it shows 3 and then 1.
        while (current > 0)
        {
            label.text = current.ToString();
            while (Time.realtimeSinceStartup < start + delayStep) 
                yield return 0;
            start = Time.realtimeSinceStartup;
            current -= delayStep;
        }
        StartCoroutine(Go());
    }

    IEnumerator Go()
    {
        label.text = Localization.Get("go_text");
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + 0.5f)
            yield return 0;
        Time.timeScale = 1f;

		GameplayPanelsManager.instance.ShowGamePlay();
    }
    
    void OnApplicationPause(bool pause)
    {
        if (pause && !GameAttribute.gameAttribute.IsApplicationPause())
        {
            StopAllCoroutines();
            LeanTween.cancel(Controller.instace.gameObject, timeScaleTweenId);
            GameplayPanelsManager.instance.ShowPaused();
        }       
    }
}
