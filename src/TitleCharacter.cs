/*
 * At start, deactivates every object in players and then reactivates only index 2.
 */
using UnityEngine;

public class TitleCharacter : MonoBehaviour {
    public GameObject[] players;
	void Start () {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetActive(false);
        }
        players[2].SetActive(true);
	}
	
}
