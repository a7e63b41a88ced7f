/*
 * While active, turns the runner's forward distance into a fraction of the mission length each
 * frame. That fraction drives the bar, the coin and meter labels and the cat icon's position. A
 * coroutine cycles the cat's sprite frames, and Show/HideProgressBar toggle the children and the
 * isActive flag that Update checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionProgressBar : MonoBehaviour 
{
    public static MissionProgressBar instance;

    UIProgressBar bar;

    public UILabel coins;
    public UILabel meters;

    public GameObject catIcon;
    public float catMin;
    public float catMax;

    UISprite cat;
    public string[] sprites;

    public bool isActive;

    // cached value to not go back on bar
    float oldValue;

    // suffix for amount of meters
    string mSuffix;

    void Awake()
    {
        // there must be only one progress bar
        UIProgressBar[] bars = GetComponentsInChildren<UIProgressBar>(true);

        if(bars == null || bars.Length < 1)
        {
            Debug.LogException(
                new System.Exception("Cannot find progress bar")
            );
        }

        // Only the first progress bar found among the children is driven.
        bar = bars[0];

        instance = this;

        cat = catIcon.GetComponent<UISprite>();
    }

    void Start()
    {
        mSuffix = Localization.Get("m");
        StartCoroutine(runCat());
    }

    public void Update()
    {
        if (!isActive)
            return;

        Controller man = Controller.instace;

        float value = man != null ? man.currentPosCharacter.z : 0f;

        value -= GameController.instace.posStart.z;

        // use substitute distance
        if (man == null)
            value = oldValue + 1f;

        // do not go back
        if (value > oldValue)
            oldValue = value;

        // For example, 50 units over a 200-unit mission give 0.25, and that fraction places the
        // cat anchor at 0.25 * (1 + catMax) + catMin.
        bar.value = oldValue / MissionManager.Instance.Current.MissionLength;

        // set percents to manager (could be improved)
        if(man != null)
            man.progressInPercent = bar.value;
        
        coins.text = ((int)GameAttribute.gameAttribute.coin).ToString();
        meters.text = Math.Round(oldValue).ToString() + mSuffix;
        cat.leftAnchor.relative = bar.value * (1 + catMax) + catMin;
    }

    // gif-e effect
    IEnumerator runCat()
    {
        // The index wraps to 0 after the last sprite, so with any sprites the loop keeps going,
        // changing the frame once a second and waiting frame by frame while paused; an empty array
        // ends it at once.
        for(int i = 0; i < sprites.Length;)
        {
            if (GameAttribute.gameAttribute.IsApplicationPause())
                yield return 0;
            else
            {
                yield return new WaitForSeconds(1f);

                cat.spriteName = sprites[i];

                if(i < sprites.Length - 1)
                    i ++;
                else
                    i = 0;
            }
        }
    }

    public void ShowProgressBar()
    {
        NGUITools.SetActiveChildren(gameObject, true);
        isActive = true;
    }

    public void HideProgressBar()
    {
        NGUITools.SetActiveChildren(gameObject, false);
        isActive = false;
    }
}
