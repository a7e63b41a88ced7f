/*
 * Runs the paid continue offer shown when a run is about to end. On enable it sets the price from
 * the stored attempt count, fills the labels and starts a countdown that fills the timer sprite.
 * If the countdown ends untouched, the offer is declined. ReturnToLevel tries to pay in milk. On
 * success it logs the purchase, counts the attempt and returns to gameplay. On failure it opens
 * the shop. The decline and success paths end by clearing preLevelEnd.
 */
using System;
using System.Collections;
using UnityEngine;

public class BeforeLevelEnd : MonoBehaviour {
    
    private int currPrice;
    private int attemptsCount;
    public int maxPriceCoeff = 5;
    public int price = 1;
    public float decisionDuration = 3.0f;
    public UILabel priceLabel;
    public UILabel milkLabel;
    public UISprite timer;
    public GameObject resources;
    bool interrupted = false;
    float remainingTime;

    private void OnEnable()
    {
        ShowGUI();
    }
   
    void ShowGUI()
    {
        interrupted = false;
        NGUITools.SetActive(resources, true);
        attemptsCount = GameAttribute.gameAttribute.attemptsCount;
        // The price grows with each attempt and is capped. With price 1 and a cap of 5, attempt 0
        // costs 1, attempt 2 costs 3 and attempt 7 costs 5.
        int priceCoeff = Math.Min(attemptsCount + 1, maxPriceCoeff);
        currPrice = priceCoeff * price;
        priceLabel.text = Localization.Get("save_for") + " " + currPrice;
        milkLabel.text = MoneyManager.GetSavedMilk().ToString();
        // It is started by name so that StopCoroutine("UpdateTimer") in ContinueLevel can stop it.
        StartCoroutine("UpdateTimer");
    }
    
    IEnumerator UpdateTimer() {
        remainingTime = decisionDuration;
        while (remainingTime > 0 && !interrupted) {
            yield return new WaitForEndOfFrame();
            remainingTime -= Time.deltaTime;
            // The fill goes from 1 down toward 0 as time runs out. A negative remainder on the
            // last frame ends the loop.
            timer.fillAmount = remainingTime / decisionDuration;
        }
        // interrupted means ReturnToLevel has taken over, so the timeout must not also decline.
        if (!interrupted) {
            ContinueLevel(false);
        }
    }
    
    public void DecreaseTimer() {
        // Each call cuts what is left by 30%, so 2 seconds becomes 1.4.
        remainingTime *= 0.7f;
    }
    
    void ContinueLevel(bool continueCurrent)
    {
        StopCoroutine("UpdateTimer");
        if (continueCurrent)
        {
            var parameters = new System.Collections.Generic.Dictionary<string, string>();
            parameters.Add(StatisticsManager.missionId, 
                MissionManager.Instance.Current.missionIndex.ToString());
            parameters.Add(StatisticsManager.difficulty, 
                MissionManager.Instance.Current.missionDifficulty.ToString());
            StatisticsManager.logEventWithParameters(StatisticsManager.buyContinue, parameters, false);
            // The attempt count rises only on a paid continue, so the next offer costs more.
            GameAttribute.gameAttribute.attemptsCount = attemptsCount + 1;
            GameplayPanelsManager.instance.ShowGamePlay();
        }

        // Clearing this flag makes later ReturnToLevel calls return at once.
        GameAttribute.gameAttribute.preLevelEnd = false;
    }
    
    public void ToLevelEnd()
    {
        ContinueLevel(false);
    }
    
    public void ReturnToLevel()
    {
        if (!GameAttribute.gameAttribute.preLevelEnd)
        {
            return;
        }

        // Set before paying, so the countdown stops without declining. On the shop path the offer
        // therefore ends with preLevelEnd still set.
        interrupted = true;
        // The first argument true makes this a milk payment, the same flag Boosters passes for
        // milk prices.
        if (MoneyManager.instance.SpendMoney(true, currPrice))
        {
            ContinueLevel(true);
        }
        else
        {
            GameplayPanelsManager.instance.ShowShop();
        }
    }
}
