using UnityEngine;

/*
 * Adds mission id text to the attached ui label
 * Used to gather statistics for progress balancing
 */
public class MissionIdLog : MonoBehaviour {
	void Start () 
	{
		var label = GetComponent<UILabel>();

		if (label != null)
		{
		    // Only beta releases show the mission index; any other release type clears the label.
		    label.text = AppParameters.CurrentReleaseType == ReleaseType.Beta ? 
		        "Mission: " + MissionManager.Instance.Current.missionIndex : string.Empty;
		}
	}
}
