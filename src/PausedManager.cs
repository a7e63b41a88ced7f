/*
 * Controls the pause panel. Enabling it marks the game paused, sets the time scale to zero, resets
 * controller input and listens for Facebook progress, and disabling it stops listening. The home
 * button fades out, tears down the level, then restarts GamePlay or loads the title scene,
 * depending on whether the map tutorial has been shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class PausedManager : MonoBehaviour
{
    public static PausedManager instance;

    public GameObject countDownPanel, pauseButton, facebookButton;
    public UIButton home;

    private bool retryInsteadOfHome = false;

    private void Awake()
    {
        instance = this;     

        NGUITools.SetActive(facebookButton, !FacebookCatManager.instance.loggedIn);

        SetSprites();
    }

    public void SetSprites()
    {
        // Until the map tutorial has been shown, the home button acts and looks as a retry button.
        retryInsteadOfHome = !MapMain.MapTutorialShown();

        home.enabled = false;
        home.normalSprite = retryInsteadOfHome ? "btn_retry" : "btn_home";
        home.enabled = true;
    }

    private void OnEnable()
    {
        SetSprites();
        GameAttribute.gameAttribute.pause = true;
        Time.timeScale = 0.0f;
        Controller c = Controller.instace;
        if (c != null)
            c.ResetInput();

        FacebookCatManager.OnProgress += SetFacebookButtonVisibility;

    }

    void OnDisable()
    {
        FacebookCatManager.OnProgress -= SetFacebookButtonVisibility;
    }

    public void HomeClickHandler()
    {
        // Both handlers run when the fade finishes, with the level teardown queued first.
        GamePlayFade.instance.AddOnFinished(FloorGenerator.Instance.DestoryLevelEnd, true);
        
        GamePlayFade.instance.AddOnFinished(ToTitle, true);
        GamePlayFade.instance.CameraFade();
    }

    void ToTitle()
    {
        // Banks the run's coins, truncated to int, before leaving.
        MoneyManager.instance.AddMoney(false, (int) GameAttribute.gameAttribute.coin);
        GameAttribute.gameAttribute.pause = false;
        Time.timeScale = 1.0f;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(StatisticsManager.completed, StatisticsManager.interrupted);
        parameters.Add(StatisticsManager.interrupted, bool.TrueString);
        StatisticsManager.endTimedEvent(StatisticsManager.startLevel, parameters);

        SoundManager.StopMusic(3);
        if (retryInsteadOfHome)
            Application.LoadLevel("GamePlay");
        else
            Application.LoadLevelAsync("TitleScene");
    }

    public void SetFacebookButtonVisibility()
    {
        // Also detaches from the session-opened event, so a call through that event happens once.
        FacebookManager.sessionOpenedEvent -= SetFacebookButtonVisibility;
        NGUITools.SetActive(facebookButton, !FacebookCatManager.instance.loggedIn);
        SetSprites();
    }



}
