/*
 * Builds query strings of a mode name plus parameters for score, leaderboard, resource and
 * progress requests, and sends each one through ServerManager.instance.GET with false and null as
 * its last arguments. InsertScore and InsertResources send success to InsertResponse, which only
 * logs the reply, so their callers hear back only through OnError. The getters and SetProgress
 * pass the caller's OnComplete straight through. The static isError and errorText are shared by
 * all instances and are set only by setError.
 */
using UnityEngine;

public class FacebookServer : MonoBehaviour
{
	/// <summary>
	/// Static, so once setError sets it, every instance sees true; nothing in this class sets it
	/// back to false.
	/// </summary>
	public static bool isError = false;
	public static string errorText = string.Empty;

	public void setError(string text, bool show)
	{
		isError = true;
		errorText = text;
		Debug.Log("FacebookServer Error: " + text);
	}

	/// <summary>
	/// Example: id "a", mission 3, score 120, difficulty 1, accessPurchased 0 gives
	/// "mode=addScore&amp;id=a&amp;mission=3&amp;score=120&amp;difficulty=1&amp;accessPurchased=0".
	/// </summary>
	public void InsertScore(string id, int mission, int score, int difficulty, int accessPurchased,
		ServerManager.SetErrorHandler OnError)
	{
		string query = "mode=addScore&id=" + id + "&mission=" + mission + "&score=" + score + "&difficulty=" + difficulty +
					   "&accessPurchased=" + accessPurchased;
		ServerManager.instance.GET(query, false, InsertResponse, OnError, null);
	}

	/// <summary>
	/// Shared success handler for InsertScore and InsertResources; it logs the returned JSON and
	/// hands nothing back to the caller.
	/// </summary>
	private void InsertResponse(JSONObject data)
	{
		Debug.Log("Insert responce");
		Util.Log(data.ToString());
	}

	public void GetMissionLeaders(int mission, string ids, ServerManager.ResponseHandler OnComplete,
		ServerManager.SetErrorHandler OnError)
	{
		// ids is inserted exactly as given, so the caller must format the list the way the server
		// reads it.
		string query = "mode=getMissionLeaders&mission=" + mission + "&ids=" + ids;
		ServerManager.instance.GET(query, false, OnComplete, OnError, null);
	}

	public void GetMapIds(string friendsIds, ServerManager.ResponseHandler OnComplete, ServerManager.SetErrorHandler OnError)
	{
		Debug.Log("Getting map ids");
		string query = "mode=getMapIds&ids=" + friendsIds;
		ServerManager.instance.GET(query, false, OnComplete, OnError, null);
	}

	public void InsertResources(string id, int coins, int milk, int upgrade_jump, int upgrade_magnet, int upgrade_coins,
		int upgrade_speed, ServerManager.SetErrorHandler OnError)
	{
		// Same shape as InsertScore, with mode addResources carrying coin, milk and four upgrade
		// counts.
		string query = "mode=addResources&id=" + id + "&coins=" + coins + "&milk=" + milk + "&upgrade_jump="
					   + upgrade_jump + "&upgrade_magnet=" + upgrade_magnet + "&upgrade_coins=" + upgrade_coins + "&upgrade_speed=" + upgrade_speed;
		ServerManager.instance.GET(query, false, InsertResponse, OnError, null);
	}

	public void GetResources(string id, ServerManager.ResponseHandler OnComplete, ServerManager.SetErrorHandler OnError)
	{
		string query = "mode=getResources&id=" + id;
		ServerManager.instance.GET(query, false, OnComplete, OnError, null);
	}
	
	public void GetMaxLevel(string id, ServerManager.ResponseHandler OnComplete, ServerManager.SetErrorHandler OnError)
	{
		// The mode sent is getMaxLevel2, not a name derived from the method.
		string query = "mode=getMaxLevel2&id=" + id;
		ServerManager.instance.GET(query, false, OnComplete, OnError, null);
	}

	public void SetProgress(string id, int coins, int milk, int upgrade_jump, int upgrade_magnet, int upgrade_coins, 
		int upgrade_speed, int booster_start, int booster_super_start, int booster_double_coins, int booster_golden_rain, 
		string missionData, ServerManager.ResponseHandler OnComplete, ServerManager.SetErrorHandler OnError)
	{
		// Placeholders {0} to {11} match the twelve arguments by position, so a new field needs a
		// placeholder and an argument in the same slot; missionData is inserted verbatim as the
		// last value.
		string query = string.Format("mode=setProgress&id={0}&coins={1}&milk={2}&upgrade_jump={3}&upgrade_magnet={4}&upgrade_coins={5}" +
			"&upgrade_speed={6}&booster_start={7}&booster_super_start={8}&booster_double_coins={9}&booster_golden_rain={10}&missionData={11}", 
			id, coins, milk, upgrade_jump, upgrade_magnet, upgrade_coins, upgrade_speed, booster_start, booster_super_start, 
			booster_double_coins, booster_golden_rain, missionData);
		ServerManager.instance.GET(query, false, OnComplete, OnError, null);
	}

	public void GetProgress(string id, ServerManager.ResponseHandler OnComplete, ServerManager.SetErrorHandler OnError)
	{
		string query = "mode=getProgress&id=" + id;
		ServerManager.instance.GET(query, false, OnComplete, OnError, null);
	}

}
