using UnityEngine;

public class StatGUI : MonoBehaviour {
    public GUIText coins;
    public GUIText milk;
	// Use this for initialization
	void Start () {
        // Labels keep their scene text unless the saved key exists, so a fresh install shows the
        // default.
        if (PlayerPrefsSecured.HasKey("Coin"))
            coins.text = PlayerPrefsSecured.GetInt("Coin", 0).ToString();
        if (PlayerPrefsSecured.HasKey("Milk"))
            milk.text = PlayerPrefsSecured.GetInt("Milk", 0).ToString();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
