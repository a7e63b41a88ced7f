/*
 * Drives a scripted tutorial segment that begins at patternPosition along z. Each FixedUpdate
 * compares the player's z plus a look-ahead with the next input step and the next bonus step,
 * whose row positions are scaled by FloorGenerator.RowLength. On a match it starts SlowDown, which
 * eases time toward half speed and freezes it at the step. WaitForRequiredInput then shows an
 * arrow or bonus text until the player responds, and ramps time back. isSlowDown lets one step run
 * at a time. After the last step the end branch unblocks input, restores time and destroys this
 * component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialController : MonoBehaviour {

	/// <summary>
	/// These index pattern.requiredInputs with requiredInputPositions and pattern.bonuses with
	/// bonusPositions; each advances only after its step is answered.
	/// </summary>
	private int currentInputStep = 0;
	private int currentBonusStep = 0;
	private bool isSlowDown;
	private TutorialGUI tutorialGUI;
	private GameObject pauseBtn;

	public TutorialPattern pattern;
	public float patternPosition;
	public bool showEndText;

	/// <summary>
	/// Look-ahead in z, so the slowdown starts before the step point.
	/// </summary>
	private float offset = 5.0f;
	/// <summary>
	/// Holds the largest step position plus patternPosition. Example: bonuses at 2 and 5, an input
	/// at 3 and patternPosition 100 give 105.
	/// </summary>
	private float lastStep = 0.0f;

	void Start () {
		Util.Log("Tutorial controller start");
		currentInputStep = 0;
		currentBonusStep = 0;
		// Takes the first TutorialGUI under "UI Root", inactive ones included.
		tutorialGUI = GameObject.Find("UI Root").GetComponentsInChildren<TutorialGUI>(true)[0];
		isSlowDown = false;
		foreach(float bonusPosition in pattern.bonusPositions) {
			if(bonusPosition > lastStep) {
				lastStep = bonusPosition;
			}
		}
		foreach(float inputPosition in pattern.requiredInputPositions) {
			if(inputPosition > lastStep) {
				lastStep = inputPosition;
			}
		}
		lastStep += patternPosition;
		// With end text, input is blocked at once. Otherwise the player is first moved to the
		// middle lane on reaching patternPosition.
		if(showEndText) {
			NGUITools.SetActive(tutorialGUI.pauseBtn.gameObject, false);
			Controller.instace.blockInput = true;
		} else {
			StartCoroutine(JumpToMiddleLane());
		}
	}

	private IEnumerator JumpToMiddleLane() {
		while(transform.position.z < patternPosition) yield return 0;
		// Fakes one lane change toward the middle by setting directInput and calling CheckLane,
		// then clears the input.
		if(Controller.instace.positionStand == Controller.Position.Left)
			Controller.instace.directInput = Controller.DirectionInput.Right;
		if(Controller.instace.positionStand == Controller.Position.Right)
			Controller.instace.directInput = Controller.DirectionInput.Left;
		Controller.instace.CheckLane();
		Controller.instace.directInput = Controller.DirectionInput.Null;
		NGUITools.SetActive(tutorialGUI.pauseBtn.gameObject, false);
		Controller.instace.blockInput = true;
	}

	private void FixedUpdate() {
		// Keeps the pause button hidden on every fixed step while input is blocked.
		if(Controller.instace.blockInput) {
			NGUITools.SetActive(tutorialGUI.pauseBtn.gameObject, false);
		}

		// Check for bonus or input step.
		if (currentInputStep < pattern.requiredInputs.Count
			&& transform.position.z + offset >= patternPosition + pattern.requiredInputPositions[currentInputStep] * FloorGenerator.RowLength
			&& isSlowDown == false) {
			// Stopping coroutines ends a time ramp-up still running from the previous step.
			// Example: with patternPosition 100, row 4 and a RowLength of 10, the stop point is
			// 140, so the slowdown starts at z 135.
			StopAllCoroutines();
			StartCoroutine(SlowDown(patternPosition + pattern.requiredInputPositions[currentInputStep] * FloorGenerator.RowLength, true));
		}

		// Input steps are checked first. SlowDown sets isSlowDown before its first yield, so a
		// bonus due on the same step waits.
		if (currentBonusStep < pattern.bonusPositions.Count
			&& transform.position.z + offset >= patternPosition + pattern.bonusPositions[currentBonusStep] * FloorGenerator.RowLength
			&& isSlowDown == false) {
			StopAllCoroutines();
			StartCoroutine(SlowDown(patternPosition + pattern.bonusPositions[currentBonusStep] * FloorGenerator.RowLength, false));
		}

		// Check for end of pattern
		if(transform.position.z >= lastStep
			&& currentInputStep >= pattern.requiredInputs.Count
			&& currentBonusStep >= pattern.bonusPositions.Count) {
			FloorGenerator.Instance.isTutorial = false;
			// isSlowDown acts as a done-once flag here. The first end pass restores the GUI,
			// unblocks input and unpauses, and later passes only ramp time.
			if(isSlowDown == false) {
				if(showEndText) {
					NGUITools.SetActive(tutorialGUI.gameObject, true);
					// With end text, the pause button returns after 3 s of real time while
					// "ready_go" shows. Otherwise the button returns immediately and the GUI is
					// hidden again.
					tutorialGUI.ShowGUI(3.0f);
					tutorialGUI.ShowText("ready_go", 3.0f);
				} else {
					NGUITools.SetActive(tutorialGUI.gameObject, true);
					tutorialGUI.ShowGUI(0.0f);
					NGUITools.SetActive(tutorialGUI.gameObject, false);
				}
				Controller.instace.blockInput = false;
				GameAttribute.gameAttribute.pause = false;
				isSlowDown = true;
			}
			if(Time.timeScale < 1.0f) {
				// Time rises 0.005 per fixed step. At 1 it is set exactly and only this component
				// is destroyed, not its GameObject.
				Time.timeScale += 0.005f;
			} else {
				Time.timeScale = 1.0f;
				Destroy(this);
			}
			return;
		}
	}

	// Slow down time before displaying tutorial text.
	private IEnumerator SlowDown(float stopPoint, bool requiresInput) {
		// Set before the first yield, so FixedUpdate's step checks skip while this runs.
		isSlowDown = true;
		Util.Log("SlowDown()");
		// Time drops 0.01 per frame until it reaches 0.5 or the stop point. The player then
		// continues at that speed until reaching the point, where time freezes.
		while (transform.position.z < stopPoint && Time.timeScale > 0.5f) {
			Time.timeScale -= 0.01f;
			yield return new WaitForEndOfFrame();
		}
		while (transform.position.z < stopPoint) {
			yield return 0;
		}
		Time.timeScale = 0;
		GameAttribute.gameAttribute.pause = true;
		StartCoroutine(WaitForRequiredInput(requiresInput));
	}

	// After regular time has been paused, wait for player input before resuming time.
	private IEnumerator WaitForRequiredInput(bool requiresInput) {
		NGUITools.SetActive(tutorialGUI.gameObject, true);
		Controller.DirectionInput input = Controller.DirectionInput.Null;
		if (requiresInput) {
			// While the invertor bonus is active, the arrow shows the opposite direction, but the
			// wait below still compares against the pattern's own input.
			Controller.DirectionInput dir = pattern.requiredInputs[currentInputStep];
			if (Controller.instace.activeBonusTime.ContainsKey(Item.TypeItem.ItemInvertor)) {
				switch (dir) {
				case Controller.DirectionInput.Left:
					dir = Controller.DirectionInput.Right;
					break;
				case Controller.DirectionInput.Right:
					dir = Controller.DirectionInput.Left;
					break;
				case Controller.DirectionInput.Up:
					dir = Controller.DirectionInput.Down;
					break;
				case Controller.DirectionInput.Down:
					dir = Controller.DirectionInput.Up;
					break;
				}
			}
			tutorialGUI.ShowDirection(dir);
			// Polls CheckInput each frame while time is frozen until it returns the required
			// direction, then performs the matching jump, roll or lane action.
			while (input != pattern.requiredInputs[currentInputStep]) {
				input = Controller.instace.CheckInput();
				yield return 0;
			}
			if (pattern.requiredInputs[currentInputStep] == Controller.DirectionInput.Up) {
				Controller.instace.Jump();
			}
			if (pattern.requiredInputs[currentInputStep] == Controller.DirectionInput.Down) {
				Controller.instace.TryRoll();
			}
			if(pattern.requiredInputs[currentInputStep] == Controller.DirectionInput.Left ||
				pattern.requiredInputs[currentInputStep] == Controller.DirectionInput.Right) {
				Controller.instace.Action(pattern.requiredInputs[currentInputStep]);
			}
		} else {
			string bonusText = string.Empty;
			// A bonus step shows the bonus text with a continue prompt and waits for a left mouse
			// press. An unknown type logs an error and passes an empty key.
			switch (pattern.bonuses[currentBonusStep]) {
			case Item.TypeItem.ItemInvertor:
				bonusText = "Tutorial.Bonus.Invertor";
				break;
			case Item.TypeItem.ItemJump:
				bonusText = "Tutorial.Bonus.DoubleJump";
				break;
			case Item.TypeItem.ItemMagnet:
				bonusText = "Tutorial.Bonus.Magnet";
				break;
			case Item.TypeItem.ItemMultiply:
				bonusText = "Tutorial.Bonus.CoinX2";
				break;
			case Item.TypeItem.ItemSprint:
				bonusText = "Tutorial.Bonus.Sprint";
				break;
			case Item.TypeItem.MagicBox:
				bonusText = "Tutorial.Bonus.MagicBox";
				break;
			default:
				Debug.LogError("Missing description for bonus!");
				break;
			}
			tutorialGUI.ShowText(bonusText, "Tutorial.Continue");
			while (!Input.GetMouseButtonDown(0)) {
				yield return 0;
			}
		}
		NGUITools.SetActive(tutorialGUI.gameObject, false);
		Controller.instace.directInput = Controller.DirectionInput.Null;
		GameAttribute.gameAttribute.pause = false;
		isSlowDown = false;
		if (requiresInput) {
			currentInputStep++;
		} else {
			currentBonusStep++;
		}

		// Smoothen time return to normal.
		Time.timeScale = 0.7f;
		// Time restarts at 0.7 and rises 0.005 per frame to 1. A new step starting meanwhile ends
		// this ramp through StopAllCoroutines in FixedUpdate.
		while(Time.timeScale < 1) {
			Time.timeScale += 0.005f;
			yield return new WaitForEndOfFrame();
		}
		Time.timeScale = 1;
	}
	
}
