using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Results screen shown when a run ends. It sets the title and next button from the run's outcome,
/// updates the top score, and fills a friend list whose labels stay hidden until ShowList runs.
/// </summary>
public class LevelEnd: MonoBehaviour 
{
    const int maxDots = 3;

    /// <summary>
    /// Set in Awake, so the most recently awakened screen is the one reachable here.
    /// </summary>
    public static LevelEnd instance;
    public UISprite title;
    public UIButton nextButton;
    public UILabel coins;
    public UILabel distance;
    public UILabel loading;
    public GameObject list;
    public GameObject back;
    public GameObject facebookButton;

    public float dy = -0.3f;

    bool completed;
    int score;
    bool isLast, nextAvailable;

    // flag to decide if list was loaded or not
    bool loadingFinished;

    // cached widgets for list items
    List<UILabel> names;
    List<UILabel> scores;
    UITexture[] avatars;

    int dots;

    public int listItemsCount
    {
        get
        {
            return names == null ? 0 : names.Count;
        }
    }
    
    void Awake()
    {
        instance = this;

        // hide facebook button if player is logged in or there is no FacebookCatManager
        NGUITools.SetActive (facebookButton, FacebookCatManager.instance != null && !FacebookCatManager.instance.loggedIn);

        // list of all sub-labels
        UILabel[] all = list.GetComponentsInChildren<UILabel>(true);
        // separate name and scores
        names = new List<UILabel>();
        scores = new List<UILabel>();
        avatars = list.GetComponentsInChildren<UITexture>(true);

        // Parity uses the index in the full child-label array, loading label included, so even
        // positions become names and odd ones scores.
        for(int i = 0; i < all.Length; i ++)
        {
            var label = all[i];
            label.text = string.Empty;

            if(label != loading)
            {
                if(i % 2 == 0)
                {
                    names.Add(label);
                }
                else
                {
                    scores.Add(label);
                }

                label.enabled = false;
            }
        }

        foreach(var avatar in avatars)
        {
            avatar.mainTexture = null;
            avatar.enabled = false;
        }

        loading.text = string.Empty;
        loadingFinished = false;

        // The back button stays hidden until the map tutorial has been shown; BackClick checks the
        // same condition.
        if(!MapMain.MapTutorialShown())
            NGUITools.SetActive (back, false);
    }
    void Start()
    {
        // The level counts as completed when the run ended with life left.
        completed = GameAttribute.gameAttribute.life > 0;
        isLast = MissionManager.Instance.missions.Count - 1 == MissionManager.Instance.Current.missionIndex;

        // True only on the last tutorial mission before the map tutorial is shown; this blocks the
        // next level like being the last mission does.
        bool mapTutorialPending = MissionManager.Instance.Current.missionIndex == MapMain.TutorialMissionsCount - 1
                && !MapMain.MapTutorialShown();

        nextAvailable = (isLast || mapTutorialPending) ? false : MissionManager.Instance.IsMissionAvailable (MissionManager.Instance.Next);

        // The cast binds before the division, so 120 coins and 2345.7 distance give 120 + 2345 /
        // 10 = 354.
        score = (int)GameAttribute.gameAttribute.coin + (int)GameAttribute.gameAttribute.distance / 10;

        // update top score
        MissionManager.Instance.Current.TopScore = Math.Max (MissionManager.Instance.Current.TopScore, score);

        // evaluate state title
        if(completed) {
            Util.Log ("On level completed");

            title.spriteName = "l_comp";

            // update next button
            if(isLast) {
                nextButton.normalSprite = "btn_coming_soon";
            }
            else if(nextAvailable) {
                nextButton.normalSprite = "btn_next_level";
            }
            else {
                nextButton.normalSprite = "btn_home";
            }
        }
        else {
            // special title and retry button
            title.spriteName = "l_fail";
            nextButton.normalSprite = "btn_retry";
            
            // On failure the timed level event ends with completed set to false, and coins are
            // credited with saveProgress false, so no progress save is requested here.
            Dictionary<string, string> userParameters = new Dictionary<string, string>();
            userParameters.Add (StatisticsManager.completed, bool.FalseString);
            StatisticsManager.endTimedEvent (StatisticsManager.startLevel, userParameters);

            // write collected coins to player
            MoneyManager.instance.AddMoney (false, (int)GameAttribute.gameAttribute.coin, false);
        }

        coins.text = ((int)GameAttribute.gameAttribute.coin).ToString ();

        // total run distance in meters
        distance.text = ((int)GameAttribute.gameAttribute.distance).ToString () + Localization.Get("m");

        // hide mission progress bar
        MissionProgressBar.instance.HideProgressBar();

        // hide active boosters
        ActiveBoosters.instance.HideActiveBoosters();

        // kill all boosters
        Boosters.OffAllBoosters();

        ListTopPlayers ();
    }

    public void ShowList()
    {
        loadingFinished = true;
        loading.text = string.Empty;

        // show all labels
        foreach(var label in names)
            label.enabled = true;

        foreach(var label in scores)
            label.enabled = true;

        foreach(var avatar in avatars)
            avatar.enabled = true;
    }
        
    // starts with 0
    void SetPlayerName(UILabel label, int i, string name, bool doNotShowNumber)
    {
        // The index is zero-based but shown one-based: i = 0 gives "1. name". Without the number,
        // three spaces pad the name instead.
        label.text = doNotShowNumber ? "   " + name : string.Format ("{0}. {1}", i + 1, name);
    }

    public void SetListItem(int i, string id, string name, string score, bool doNotShowNumber = false)
    {
        // Indices outside the cached widgets are ignored.
        if(0 <= i && i < listItemsCount)
        {  
            SetPlayerName (names [i], i, name, doNotShowNumber);

            // shorten names that don't fit into widget using first name and first 10 characters of last name
            if(names [i].printedSize.y < names [i].localSize.y) {
                string[] fullName = name.Split (new char[]{ ' ' });
                SetPlayerName(names [i], i, fullName [0], doNotShowNumber);

                // the check must be here
                if(names [i].printedSize.y < names [i].localSize.y) {
                    // Keeps at most the first 10 characters of the first space-separated word, so
                    // "Maximilianus" becomes "Maximilian...".
                    SetPlayerName(names [i], i, 
                        fullName [0].Substring (0, Math.Min (10, fullName [0].Length)) + "...",
                        doNotShowNumber);
                }
            }

            scores [i].text = score;

            // The callback captures i and may run after ShowList, so the avatar appears whenever
            // the load finishes.
            FacebookCatManager.instance.LoadAvatar (id, (avatar) => {
                avatars [i].mainTexture = avatar;
            });
        }
    }

    /// <summary>
    /// Loading only starts when logged in. ShowList or ReportLoadingError later set
    /// loadingFinished, which ends the dots coroutine.
    /// </summary>
    public void ListTopPlayers()
    {
        if (FacebookCatManager.instance != null) 
        {
            Util.Log ("Getting top friends");

            if (FacebookCatManager.instance.loggedIn) 
            {
                // start dots animation for loading
                StartCoroutine (LoadingProcess ());

                NGUITools.SetActive (facebookButton, false);

                // get and list top friends
                FacebookCatManager.instance.GetTopFriends (completed);
            }
            else
            {
                loading.text = Localization.Get ("not_logged");
            }
        }
        else
        {
            Debug.LogError ("FacebookCatManager instance is not set. Probably the game was started from gameplay scene directly");
        }
    }

    // called from FacebookCatmanager when list cannot load
    public void ReportLoadingError()
    {
        loadingFinished = true; 
        loading.text = Localization.Get ("loading_error");
    }

    IEnumerator LoadingProcess()
    {
        string loadingText = Localization.Get ("loading");

        // Runs until loadingFinished is set, redrawing every half second. One dot is always shown
        // and dots adds zero to two more.
        while(!loadingFinished)
        {
            // update dots at list
            loading.text = string.Format ("{0} . {1} {2}", loadingText, 
                dots > 0 ? "." : string.Empty, dots > 1 ? "." : string.Empty); 
            
            dots = (dots + 1) % maxDots;
            yield return new WaitForSeconds (0.5f);
        }

        yield return 0;
    }

    private void ToTitle()
    {
        FloorGenerator.Instance.DestoryLevelEnd();

        // The music fades over 3 seconds while the title scene loads asynchronously.
        SoundManager.StopMusic (3f);        // 3 seconds to fade out
        Application.LoadLevelAsync("TitleScene");
    }

    private void ToGameplay()
    {
        FloorGenerator.Instance.DestoryLevelEnd();

        // back to gameplay
        Application.LoadLevel ("GamePlay");
    }

    public void BackClick()
    {
        // Does nothing until the map tutorial has been shown.
        if (MapMain.MapTutorialShown ())
        {
            FadeToTitle ();
        }
    }

    private void FadeToTitle()
    {
        // play camera fade
        GamePlayFade.instance.CameraFade();

        // Go back to start screen
        Invoke("ToTitle", GamePlayFade.instance.fadeDuration);
    }

    /// <summary>
    /// Clearing onClick makes a second tap do nothing. Scene loads are delayed by fadeDuration so
    /// the fade can finish first.
    /// </summary>
    public void ContinueClick()
    {
        // prevent from double-click
        nextButton.onClick.Clear ();

        // fade
        GamePlayFade.instance.CameraFade();

        if(completed) {
            // go to next mission if last completed and levels are available
            if(isLast || !nextAvailable) {
                // no more levels or next level is locked
                FadeToTitle();
            }
            else {
                // switch to next mission
                MissionManager.Instance.Current = MissionManager.Instance.Next;

                // restart game at new level (not residual cars will be deactivated, no prefabs memory leaks)
                Invoke("ToGameplay", GamePlayFade.instance.fadeDuration);
            }
        }
        else {
            // begin last level again
            Invoke("ToGameplay", GamePlayFade.instance.fadeDuration);
        }
    }
    
    void Update()
    {
    }
}
