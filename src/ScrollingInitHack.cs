/*
 * Each time it is enabled, it waits until the end of the frame, first waiting 0.5 scaled seconds
 * if asked. It then lays out the child UITable and resets the child UIScrollView to its start.
 */
using UnityEngine;
using System.Collections;

public class ScrollingInitHack : MonoBehaviour {

	UITable table;
	UIScrollView scroll;

	void Awake()
	{
		table = GetComponentInChildren<UITable>();
		scroll = GetComponentInChildren<UIScrollView>();
	}

	void OnEnable()
	{
		StartReposition();
	}

	public void StartReposition(bool pause = false)
	{
		Util.Log("REPOS");
		StartCoroutine(Reposition(pause));		
	}

	IEnumerator Reposition(bool pause = false)
	{
		if (pause)
		{
			yield return new WaitForSeconds(0.5f);
		}
		yield return new WaitForEndOfFrame();
		table.Reposition();
		scroll.ResetPosition();
	}
}
