/*
 * Runs the countdown before a mission starts and decides which tutorial overlay, if any, replaces
 * it. Start resets boosters and calls DoStart, which branches on whether the map tutorial has been
 * shown and on saved tutorial flags. The Delay coroutine counts down, shows the go text and then
 * calls StartPlay, which logs statistics, applies boosters and switches to gameplay. Interrupt
 * stops the countdown only after initialisation has finished. It is called when a tutorial is
 * shown, when the app pauses and from StartPlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartDelay : MonoBehaviour {

	public static StartDelay instance;
	public static readonly string BoostersTutorialKey = "BoostersTutorial";

	private bool tutorialMode;
	public bool TutorialMode { get { return tutorialMode; } }

	public UILabel label;
	public int delay = 3;
	public int goDelay = 1;
	public string goText = "GO";
	public GameObject resources;
	public GameObject playButton;
	public GameObject tapHandler;
	public GameObject boosters;
	public GameObject difficultyTutorial;
	public GameObject difficultyTutorialText;
	public GameObject difficultyMarker;
	public GameObject boostersTutorialText;
	public GameObject boostersMarker;
	private int remainingTime;
	
	private bool initFinished;
	private string prefix;

	public void Start() {
		prefix = Localization.Get("start_in2");
		// This covers both phases: delay 3 and goDelay 1 give 4.
		remainingTime = delay + goDelay;
		Boosters.OffAllBoosters();
		DoStart();
	}

	public void DoStart() {
		if(MapMain.MapTutorialShown()) {
			NGUITools.SetActive(resources, true);
			StartCoroutine(Delay());
			
			// The boosters tutorial applies only while its flag is unset and the player level is
			// within the tutorial missions. Missions below TutorialMissionsCount hide boosters. A
			// mission at or past that count shows the boosters tutorial once and sets the flag.
			if (PlayerPrefsSecured.GetInt(BoostersTutorialKey, 0) == 0
				&& MissionManager.Instance.PlayerLevel <= MapMain.TutorialMissionsCount)
			{
				if (MissionManager.Instance.Current.missionIndex < MapMain.TutorialMissionsCount)
				{
					NGUITools.SetActive(boosters, false);
				}
				else
				{
					NGUITools.SetActive(boostersTutorialText, true);
					NGUITools.SetActive(boostersMarker, true);
					PlayerPrefsSecured.SetInt(BoostersTutorialKey, 1);
					// Set here so the Interrupt below stops the countdown just started, since
					// Delay sets this only after the end of the frame.
					initFinished = true;
					Interrupt();
				}
			}
			else
			{
				// The flag is stored once the conditions fail, so the boosters tutorial is not
				// shown later.
				PlayerPrefsSecured.SetInt(BoostersTutorialKey, 1);
			}
		} else {
			NGUITools.SetActive(resources, false);
			NGUITools.SetActive(boosters, false);
			// The map tutorial has not been shown yet. Replaying a completed mission switches to
			// the difficulty tutorial and marks the map tutorial as shown. Otherwise a plain
			// countdown runs with resources and boosters hidden.
			if(MissionManager.Instance.Current.IsMissionCompleted) {
				PlayerPrefsSecured.SetInt(MapMain.MapTutorialKey, 1);

				tutorialMode = true;
				NGUITools.SetActive(difficultyTutorial, true);
				NGUITools.SetActive(difficultyTutorialText, true);
				NGUITools.SetActive(difficultyMarker, true);
				initFinished = true;
				Interrupt();
			}
			else {
				StartCoroutine(Delay());
			}
		}
		instance = this;
	}

	private IEnumerator Delay() {
		// Interrupt called in the same frame as the start does nothing, because initFinished is
		// still false until this wait ends.
		yield return new WaitForEndOfFrame();
		initFinished = true;
		// With delay 3 and goDelay 1, the label shows the prefix with 3, 2 and 1 for a second each
		// while remainingTime goes from 4 to 1. The go text then stays for one second until it
		// reaches 0.
		while(remainingTime > goDelay) {
			label.text = string.Format("{0} {1}", prefix, remainingTime - goDelay);
			remainingTime--;
			yield return new WaitForSeconds(1.0f);
		}
		
		ResourcePanelManager.instance.SetPlusesVisibility(false);
		
		label.text = Localization.Get("go_text");
		while(remainingTime > 0) {
			remainingTime--;
			yield return new WaitForSeconds(1.0f);
		}
		StartPlay();
		yield return 0;
	}

	public void Interrupt() {
		// Before initialisation this does nothing; afterwards it stops every coroutine, ending the
		// countdown, and shows the go text.
		if(initFinished) {
			StopAllCoroutines();
			label.text = Localization.Get("go_text");
		}
	}

	void OnDisable() {
		StopAllCoroutines();
	}

	public void StartPlay() {
		NGUITools.SetActive(tapHandler, true);
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(StatisticsManager.missionId, MissionManager.Instance.Current.missionIndex.ToString());
		parameters.Add(StatisticsManager.difficulty, MissionManager.Instance.Current.missionDifficulty.ToString());
		parameters.Add(StatisticsManager.missionReplay, MissionManager.Instance.Current.IsMissionCompleted.ToString());
		StatisticsManager.logEventWithParameters(StatisticsManager.startLevel, parameters, true);
		// Stops any countdown still running, so a direct call to StartPlay also ends the
		// countdown.
		Interrupt();
		Boosters.ApplyBoosters();
		ActiveBoosters.instance.SetBoostersIcons();
		ActiveBoosters.instance.ShowActiveBoosters();
		GameplayPanelsManager.instance.ShowGamePlay();
		GameAttribute.gameAttribute.isPlaying = true;
		CameraFollow.instace.MoveToGamePlayView();
	}
	
	/// <summary>
	/// Nothing here restarts the countdown after the pause.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if(pause) {
			Interrupt();
		}
	}
}
