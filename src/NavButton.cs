using UnityEngine;
using System.Collections.Generic;

public class NavButton : MonoBehaviour 
{
	public string levelName;

    private static Dictionary<string, int> el;

	void Start()
	{
		
	}

    /// <summary>
    /// Restart and exit both reset game state before loading levelName; other buttons only stop
    /// music and load.
    /// </summary>
    void OnMouseUpAsButton()
    {
		switch(this.name)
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
