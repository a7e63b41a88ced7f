/*
 * Drives the gameplay HUD. Every child starts hidden, and a coroutine polls each frame until
 * FloorGenerator reports initComplete, then shows all children except BuyCoins and PauseMenu.
 * Update writes the coin and distance values, truncated to int, into the two labels once loading
 * is done.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class GamePlayGUI : MonoBehaviour {

	public GUIText coins;
	public GUIText distance;

	// Use this for initialization
	void Start () {
		foreach(Transform child in transform) child.gameObject.SetActive(false);

		Util.Log("gui start");

		StartCoroutine(WaitForLoading());
	}
	
	IEnumerator WaitForLoading() {
		while(FloorGenerator.Instance == null || !FloorGenerator.Instance.initComplete)
			yield return 0;

		foreach(Transform child in transform) 
			if(child.name != "BuyCoins" && child.name != "PauseMenu")
				child.gameObject.SetActive(true);



		Util.Log("gui wait");
	}
	
	// Update is called once per frame
	void Update ()
	 {
		// Skipped until the floor is ready, so the labels stay untouched while loading.
		if(FloorGenerator.Instance != null && FloorGenerator.Instance.initComplete){
		
		coins.text = ((int)GameAttribute.gameAttribute.coin).ToString();
		distance.text = ((int)GameAttribute.gameAttribute.distance).ToString();
		}
	}

}
