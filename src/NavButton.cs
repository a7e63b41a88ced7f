/*
 * Handles a click on a navigation button. Restart and exit buttons, picked by object name, reset
 * the game state first, and every click then stops the music and loads levelName.
 */
using UnityEngine;

public class NavButton : MonoBehaviour 
{
	public string levelName;

	void Start()
	{
		
	}

    void OnMouseUpAsButton()
    {
		switch(name)
		{
			case "RestartBtn":
			GameAttribute.gameAttribute.Reset();
			break;
			case "ExitBtn":
			GameAttribute.gameAttribute.Reset();
			break;
		}
		SoundManager.StopMusic(3);
		Application.LoadLevel(levelName);
    }
	
	// Update is called once per frame
	void Update () 
	{
	
	}
    
}
