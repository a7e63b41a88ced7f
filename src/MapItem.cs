/*
 * Each item holds one mission and links to its neighbours through NextItem and PrevItem, forming a
 * chain on the map. The head of a chain is the item with no PrevItem but a NextItem, and in Start
 * it walks the chain through SetMissionIndices. That walk numbers missions from 0, refreshes each
 * icon, collects world positions for the path line and scrolls the view to the first incomplete
 * mission. SetIcon picks a button sprite from the mission's state. OnClick either starts the
 * mission through a delayed async level load or opens the purchase panel for a locked next
 * mission.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapItem : MonoBehaviour {
	public const string DEBUG_MISSION_ITEM = "_MissionDebug";

	public Mission mission = new Mission();
	public MapItem NextItem;
	public MapItem PrevItem;
	public UITexture avatar;
	
	/// <summary>
	/// Shows the number of stars still missing when the next mission is locked, and is empty
	/// otherwise.
	/// </summary>
	private UILabel additionalText;

	// Found in Awake, before any item's Start: the head's Start sets the labels of the whole chain.
	private void Awake () {
		additionalText = GetComponentInChildren<UILabel>();
		additionalText.text = "";
	}

	private void Start () {
		if (PrevItem == null && NextItem == null)
		{
			// An item with no links gets index -1 and is neither numbered nor given an icon here.
			mission.missionIndex = -1;
		}
		else if (PrevItem == null && NextItem != null)
		{
			// Only the head numbers the chain, so indices follow link order and not the order in
			// which items run Start.
			SetMissionIndices(true);
		}
	}

	/// <summary>
	/// The index goes to MapMain.GetMissionSprite. It is the top difficulty for completed missions,
	/// -1 for the available next mission, -3 for the locked next mission and -2 for any other
	/// incomplete mission. Passing false leaves the UIButton component disabled.
	/// </summary>
	private void SetButtonSprite(int index, bool enable = true)
	{
		MapMain mapMain = GetComponentInParent<MapMain>();
		if (mapMain == null)
		{
			Debug.LogWarning("Map Item placed in wrong place.");
			return;
		}
		string spriteName = mapMain.GetMissionSprite(index);
		UIButton self = GetComponent<UIButton>();
		self.enabled = false;
		self.normalSprite = spriteName;
		self.enabled = enable;
	}
	
	public void SetIcon()
	{
		if(mission == null) return;
		// Completion is checked first, then whether this is the first incomplete mission; every
		// other mission gets the -2 sprite.
		if (mission.IsMissionCompleted)
		{
			SetButtonSprite((int)mission.TopDifficulty);
		}
		else if (MissionManager.Instance.FirstIncompleted != null 
			&& mission.missionIndex == MissionManager.Instance.FirstIncompleted.missionIndex)
		{
			if (MissionManager.Instance.IsMissionAvailable(mission))
			{
				additionalText.text = "";
				SetButtonSprite(-1);
			}
			else
			{
				// Example: requiredStars 30 with 24 stars collected shows "6".
				additionalText.text = (mission.requiredStars - MapMain.instance.Stars).ToString();
				SetButtonSprite(-3, false);
			}
		}
		else
		{
			SetButtonSprite(-2, false);
		}
	}

	public void LoadLevel()
	{
		// Runs through Invoke from OnClick after the camera fade.
		enabled = false;
		Application.LoadLevelAsync("GamePlay");
	}

	public void OnClick()
	{
		if(mission == null) return;
		// A locked first incomplete mission opens the purchase panel with its price, and a locked
		// later mission only logs.
		if(!MissionManager.Instance.IsMissionAvailable(mission))
		{
			if (mission.missionIndex == MissionManager.Instance.FirstIncompleted.missionIndex)
			{
				PurchaseAccess.instance.UpdatePrice(mission.missionIndex, mission.requiredStars, mission.milkInsteadOfStars);
				TitlePanelsManager.instance.ShowPurchaseAccess();
			}
			else
			{
				Util.Log("Mission "+ mission.missionName + " not available.");
			}
			return;
		}
		MissionManager.Instance.Current = mission;
		TitlePanelsManager.instance.CameraFade();
		SoundManager.StopMusic(3.0f);
		// The load waits for the fade duration plus 0.5 s so the fade finishes first. Clearing
		// onClick afterwards keeps further taps from starting a second load.
		Invoke("LoadLevel", TitlePanelsManager.instance.fadeDuration + 0.5f);
		GetComponent<UIButton>().onClick.Clear();
	}
	
	[ContextMenu("Reset mission")]
	private void ResetMission()
	{
		mission.IsMissionCompleted = false;
		mission.IsAccessPurchased = false;
	}
	
	[ContextMenu("Set completed")]
	private void SetMissionCompleted()
	{
		mission.IsMissionCompleted = true;
	}

	/// <summary>
	/// Walks from this item along NextItem to the end of the chain and gives each mission its
	/// position as missionIndex. The icon is set right after the index, because SetIcon compares
	/// indices.
	/// </summary>
	public void SetMissionIndices(bool drawPath) {
		MapItem cur = this;
		int i = 0;
		
		List<Vector3> items = new List<Vector3>();
		Vector3 firstIncompletedPosition = new Vector3();
		while (cur != null)
		{
			cur.mission.missionIndex = i;
			cur.SetIcon();
			var firstIncomplete = MissionManager.Instance.FirstIncompleted;
			if (firstIncomplete != null
				&& i == firstIncomplete.missionIndex)
			{
				// A local position is used for scrolling, while world positions feed the line
				// drawer. If no mission matches, this stays the zero vector.
				firstIncompletedPosition = cur.transform.localPosition;
			}
			items.Add(cur.transform.position);

			cur = cur.NextItem;
			
			i++;
		}
		if (drawPath)
			FindObjectOfType<MapLineDrawer>().SetItems(items);

		if (!Application.loadedLevelName.Equals("GamePlay"))
		{
			UIScrollView scrollView = GetComponentInParent<UIScrollView>();
			float scrollSize = 136.0f;
			// The offset is min(-y + 136, 0), so the view only moves by zero or a negative amount.
			// Example: y = 500 gives -364, while y = 100 gives min(36, 0) = 0 and no scroll.
			scrollView.MoveRelative(new Vector3(0.0f, System.Math.Min(-firstIncompletedPosition.y + scrollSize, 0.0f), 0.0f));
		}
		
		// Sorting by the new indices puts MissionManager's list in chain order before the map
		// icons are refreshed.
		MissionManager.Instance.missions.Sort((m1, m2) => m1.missionIndex.CompareTo(m2.missionIndex));
		MapMain.instance.UpdateMapIcons();
	}
}
