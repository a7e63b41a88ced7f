using UnityEngine;
using System;

public class RateThisApp : MonoBehaviour 
{
    private bool buttonClicked;

    public static readonly string dateFormat = "yyyy-MM-dd HH:mm:ss";


    // Use this for initialization
    void Start () 
    {
        buttonClicked = false;
    }
    
    void HideGUI()
    {
        GameAttribute.gameAttribute.RateAppUI = false;
    }


    /// <summary>
    /// After Yes opens the store, the prompt is hidden when the app comes back to the foreground.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if(buttonClicked && !pause)
        {
            HideGUI();
        }
    }

    /// <summary>
    /// Returns version of iOS device. 5 is for iOS5 and so on.
    /// If device is not an iDevice it returns -1 that means unknown version.
    /// For unknown device it also returns -1
    /// </summary>
    /// <returns>Version of current iOS</returns>
    private float getiOSVersion()
    {
        float result = -1;
        String os = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
        // Only the first character is read, so a version like 10 parses as 1; on failure TryParse
        // sets the result to 0, not -1.
        float.TryParse(os.Substring(0,1), out result);
        return result;
    }

    public void YesButton()
    {
        // Each button acts only once per prompt, as the shared flag blocks the others.
        if (buttonClicked) return;
        buttonClicked = true;

        // 1 means rated, -1 means declined, 0 means asked again later.
        PlayerPrefs.SetInt("rateApp.isRate", 1);
        PlayerPrefs.Save();
        Debug.Log("Yes");
        
        Application.OpenURL("market://details?id=com.brivodor.catpirate");
    }

    public void NoButton()
    {
        if (buttonClicked) return;
        buttonClicked = true;

        Util.Log("No");
        PlayerPrefs.SetInt("rateApp.isRate", -1);
        PlayerPrefs.Save();
        HideGUI();
    }


    public void LaterButton()
    {
        if (buttonClicked) return;
        buttonClicked = true;

        Util.Log("Later: " + System.DateTime.Now.ToString(dateFormat));
        // The date is stored in the fixed format and the start count reset, so the delay is
        // counted from now.
        PlayerPrefs.SetString("rateApp.Date", System.DateTime.Now.ToString(dateFormat));
        PlayerPrefs.SetInt("rateApp.isRate", 0);
        PlayerPrefs.SetInt("rateApp.starts", 0);
        PlayerPrefs.Save();
        HideGUI();
    }
}
