/*
 * Ends a run in one of two ways: the player's z passing the mission length, or a crash callback.
 * Both endings run as coroutines that wait on GameAttribute flags the panels clear. The ending
 * flag, set by EndRun, stops Update and makes later crashes do nothing. Game starts are counted in
 * PlayerPrefs for the rate prompt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Joins the run's end: a crash offers the continue (BeforeLevelEnd), reaching the mission's end
// completes it; then the magic box, the rate prompt when due, and the level end.
public class GameController : MonoBehaviour
{
    public const string RateIsRateKey = "rateApp.isRate", RateStartsKey = "rateApp.starts", RateDateKey = "rateApp.Date";

    public static GameController instace;

    public Vector3 posStart;
    public bool isMagicBoxGenerated;
    public bool magicBoxCollected;
    public float doubleCoinsMultiply = 2f;
    public float goldenRainMultiply = 5f;
    public BonusGenerator bonusGenerator;
    public float crashDelay = 1f;
    public float endDelay = 1f;
    public int rateAppStarts = 3;
    public float rateAppDays = 2f;

    bool started, ending;

    void Awake()
    {
        instace = this;
        if (bonusGenerator == null)
            bonusGenerator = GetComponent<BonusGenerator>();
        Controller player = FindObjectOfType<Controller>();
        if (player != null)
            posStart = player.transform.position;
    }

    void Update()
    {
        GameAttribute ga = GameAttribute.gameAttribute;
        Controller player = Controller.instace;
        if (ga == null || player == null || ending)
            return;
        // started lets the start counter rise only once per lifetime of this component, on the
        // first frame isPlaying is true.
        if (!started && ga.isPlaying)
        {
            started = true;
            PlayerPrefs.SetInt(RateStartsKey, PlayerPrefs.GetInt(RateStartsKey, 0) + 1);
        }
        // MissionLength is measured from the player's position at Awake, and isPlaying is cleared
        // first so completion fires once.
        if (ga.isPlaying && player.transform.position.z >= posStart.z + MissionManager.Instance.Current.MissionLength)
        {
            ga.isPlaying = false;
            CompleteMission();
            StartCoroutine(EndRun(true));
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
            AskPause();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
            AskPause();
    }

    // what the pause button does, while the button is there to press
    void AskPause()
    {
        GameplayPanelsManager pm = GameplayPanelsManager.instance;
        GameAttribute ga = GameAttribute.gameAttribute;
        if (pm != null && ga != null && ga.isPlaying && !ga.pause && pm.pauseBtn.activeInHierarchy)
            pm.ShowPaused();
    }

    public void OnCrash()
    {
        if (!ending)
            StartCoroutine(Crash());
    }

    IEnumerator Crash()
    {
        GameAttribute ga = GameAttribute.gameAttribute;
        // attemptsCount is read before the panel opens. A continue bought there raises it, which
        // is how the outcome is told once the panel clears preLevelEnd.
        int attempts = ga.attemptsCount;
        GameplayPanelsManager.instance.SetPauseButtonVisibility(false);
        yield return new WaitForSeconds(crashDelay);
        ga.preLevelEnd = true;
        GameplayPanelsManager.instance.ShowBeforeLevelEnd();
        while (ga.preLevelEnd)
            yield return null;
        if (ga.attemptsCount > attempts)
            Controller.instace.Revive();
        else
            yield return StartCoroutine(EndRun(false));
    }

    public void CompleteMission()
    {
        Mission m = MissionManager.Instance.Current;
        int d = (int)m.missionDifficulty;
        // A prize is paid on the first completion or on a new best difficulty. With a best of 1, a
        // replay on 2 pays prize[2], while a replay on 0 or 1 pays nothing; the run's coins are
        // added every time.
        bool prize = !m.IsMissionCompleted || (int)m.TopDifficulty < d;
        m.IsMissionCompleted = true;
        if ((int)m.TopDifficulty < d)
            m.TopDifficulty = m.missionDifficulty;
        if (prize && m.prize != null && d >= 0 && d < m.prize.Length)
            MoneyManager.instance.AddMoney(true, m.prize[d], false);
        MoneyManager.instance.AddMoney(false, (int)GameAttribute.gameAttribute.coin);
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(StatisticsManager.completed, bool.TrueString);
        StatisticsManager.endTimedEvent(StatisticsManager.startLevel, parameters);
    }

    IEnumerator EndRun(bool completed)
    {
        // The steps run in order, each waiting until its panel clears its flag: the chest and
        // endDelay only on completion, then the magic box if collected, the rate prompt if due
        // after a completion, and the level end.
        ending = true;
        GameAttribute ga = GameAttribute.gameAttribute;
        GameplayPanelsManager pm = GameplayPanelsManager.instance;
        pm.SetPauseButtonVisibility(false);
        Controller.instace.EndRun();
        if (completed)
        {
            if (Controller.instace.animationManager != null)
                Controller.instace.animationManager.Chest();
            yield return new WaitForSeconds(endDelay);
        }
        if (ProgressBars.instance != null)
            ProgressBars.instance.HideAllProgressBars();
        if (magicBoxCollected)
        {
            pm.ShowMagicBox();
            while (ga.MysteryBoxUI)
                yield return null;
        }
        if (completed && IsRateDue())
        {
            pm.ShowRateApp();
            while (ga.RateAppUI)
                yield return null;
        }
        pm.ShowLevelEnd();
    }

    public bool IsRateDue()
    {
        // The prompt is never due once the player has rated or before rateAppStarts starts. After
        // that it is due when no saved date parses or the date is at least rateAppDays old; 1.5
        // days with the default 2 is not due.
        if (PlayerPrefs.GetInt(RateIsRateKey, 0) != 0 || PlayerPrefs.GetInt(RateStartsKey, 0) < rateAppStarts)
            return false;
        DateTime date;
        string saved = PlayerPrefs.GetString(RateDateKey, string.Empty);
        return !DateTime.TryParseExact(saved, RateThisApp.dateFormat, null, System.Globalization.DateTimeStyles.None, out date)
            || (DateTime.Now - date).TotalDays >= rateAppDays;
    }
}
