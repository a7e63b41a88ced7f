/*
 * Each component is the shop toggle for one pre-run booster. The static part holds the owned
 * counts, saved through PlayerPrefsSecured under "booster_" plus the enum name, and the active
 * flags in memory. Tapping with stock on hand only switches the booster on or off. Tapping with
 * none spends coins or milk, adds one and activates it. START and SUPER_START exclude each other,
 * while the two coin boosters can stack. ApplyBoosters turns the active flags into run settings
 * and uses up one of each.
 */
using System;
using UnityEngine;

public class Boosters : MonoBehaviour
{
    public enum Booster
    {
        START,
        SUPER_START,
        DOUBLE_COINS,
        GOLDEN_RAIN
    };

    /// <summary>
    /// Names and values are in enum order, so (int)Booster indexes the static arrays.
    /// </summary>
    private static readonly string[] boostersNames = Enum.GetNames(typeof(Booster));
    public static readonly Booster[] boostersValues = (Booster[])Enum.GetValues(typeof(Booster));
    public static readonly int boostersTypesCount = boostersNames.Length;
    private static readonly string coinSprite = "icn_resource_coin";
    private static readonly string milkSprite = "icn_resource_milk";
    private static readonly string boosterKeyPrefix = "booster_";

    private static bool boostersLoaded = false;
        
    public Booster booster;
    public int price;
    public bool milk;

    private UIToggle selected;
    private UILabel label;
    public UISprite buy;
    public UISprite resource;
    private bool allReferencesOK = false;
    /// <summary>
    /// While true, BuyBoost treats the call as caused by code setting the toggle and does nothing.
    /// </summary>
    private bool internalUpdate = true;

    private static int[] boostersCount;
    private static bool[] activeBoosters;

    private void FindReferences()
    {
        allReferencesOK = true;
        selected = GetComponent<UIToggle>();
        label = GetComponentInChildren<UILabel>();
        if (selected == null || label == null)
        {
            allReferencesOK = false;
            Debug.LogException(new MissingComponentException());
        }
    }

    private void UpdatePrice()
    {
        if (allReferencesOK)
        {
            int count = BoosterCount();
            if (count > 0)
            {
                Util.Log("UpdatePrice");
                resource.enabled = false;
                buy.enabled = false;
                // An active booster shows as already used, so 3 owned and active displays 2.
                label.text = (count - (IsActiveBooster(booster) ? 1 : 0)).ToString();
            }
            else
            {
                resource.enabled = true;
                buy.enabled = true;
                resource.spriteName = (milk) ? milkSprite : coinSprite;
                label.text = price.ToString();
            }
        }
    }

    private int BoosterCount()
    {
        // Reads the cached array. The static overload below reads storage directly.
        return boostersCount[(int)booster];
    }

    public static int BoosterCount(Boosters.Booster b)
    {
        return PlayerPrefsSecured.GetInt(GetBoosterKey(b.ToString()), 0);
    }

    private bool SwitchUseOnStart()
    {
        bool val = !activeBoosters[(int)booster];
        activeBoosters[(int)booster] = val;
        // Turning on one start booster turns its partner off. Coin boosters are left to stack.
        if (val && activeBoosters[(int)getSecondBoosterInPair(booster)])
        {
            if (booster == Booster.START || booster == Booster.SUPER_START)
                activeBoosters[(int)getSecondBoosterInPair(booster)] = false;
        }
        return val;
    }

    public Booster getSecondBoosterInPair(Booster b)
    {
        switch (b)
        {
            case Booster.START:
                return Booster.SUPER_START;
            case Booster.SUPER_START:
                return Booster.START;
            case Booster.DOUBLE_COINS:
                return Booster.GOLDEN_RAIN;
            case Booster.GOLDEN_RAIN:
                return Booster.DOUBLE_COINS;
        }
        // Values without a case pair with themselves.
        return b;
    }

    public static void AddBoosters(Booster b, int count)
    {
        LoadBoosters();
        boostersCount[(int)b] += count;
        SaveBoosters();
    }

    public static void SetBoosters(Booster b, int count)
    {
        LoadBoosters();
        boostersCount[(int)b] = count;
        SaveBoosters();
    }

    private static void AddBooster(Booster b)
    {
        AddBoosters(b, 1);
    }

    /// <summary>
    /// This uses the arrays without loading, so LoadBoosters must already have run.
    /// </summary>
    private static void RemoveBooster(Booster b)
    {
        boostersCount[(int)b]--;
        SaveBoosters();
    }

    private static string GetBoosterKey(string name)
    {
        return boosterKeyPrefix + name;
    }

    /// <summary>
    /// The arrays are created once. Counts are reloaded from storage on every call, but active
    /// flags are kept across calls.
    /// </summary>
    private static void LoadBoosters()
    {
        if (!boostersLoaded)
        {
            boostersCount = new int[boostersTypesCount];
            activeBoosters = new bool[boostersTypesCount];
            boostersLoaded = true;
        }
        for (var i = 0; i < boostersTypesCount; i++)
        {
            boostersCount[i] = PlayerPrefsSecured.GetInt(GetBoosterKey(boostersNames[i]), 0);
            if (!boostersLoaded)
                activeBoosters[i] = false;
        }
    }

    public static void OffAllBoosters()
    {
        // Before the first load there are no flags to clear.
        if (boostersLoaded)
        {
            for (var i = 0; i < activeBoosters.Length; i++)
            {
                activeBoosters[i] = false;
            }
        }
    }

    private static void SaveBoosters()
    {
        for (var i = 0; i < boostersTypesCount; i++)
        {
            PlayerPrefsSecured.SetInt(GetBoosterKey(boostersNames[i]), boostersCount[i]);
        }
    }

    void Start()
    {
        FindReferences();
        LoadBoosters();
        UpdatePrice();
    }

    void OnEnable()
    {
        if (allReferencesOK)
        {
            // The toggle is reset under internalUpdate, so BuyBoost ignores calls made while it
            // changes.
            internalUpdate = true;
            selected.value = false;
            internalUpdate = false;
            LoadBoosters();
            // The toggle now shows off, so the start must not apply it either.
            activeBoosters[(int)booster] = false;
            UpdatePrice();
        }
    }
	
	public void BuyBoost() {
		// internalUpdate is cleared at the end, so it suppresses only one call.
		if (!internalUpdate && allReferencesOK) {
			int count = BoosterCount();
			if (count > 0) {
				bool value = SwitchUseOnStart();
				UpdatePrice();
				// The toggle is brought in line with the real state, for example when switching
				// SUPER_START on clears START.
				if (value != selected.value) {
					internalUpdate = true;
					selected.value = value;
				}
			} else {
				if (MoneyManager.instance.SpendMoney(milk, price)) {
                    StatisticsManager.logBoosterPurchase(booster, milk, price, 1, StatisticsManager.inGameplayPurchase);
					AddBooster(booster);
					SwitchUseOnStart();
					SaveBoosters();
					UpdatePrice();
				} else {
					// A failed payment unticks the toggle and opens the shop.
					internalUpdate = true;
					selected.value = false;
					GameplayPanelsManager.instance.ShowShop();
				}
			}
		}
		internalUpdate = false;
	}

    public static bool IsActiveBooster(Booster b) {
        // Until some Boosters has loaded, no booster counts as active.
        if (activeBoosters == null)
        {
            return false;
        }
        return activeBoosters[(int)b];
    }

    public static void ApplyBoosters()
    {
        foreach (Booster b in boostersValues)
        {
            if (IsActiveBooster(b))
            {
                StatisticsManager.logItemApplied(b.ToString());
                switch (b)
                {
                    case Booster.DOUBLE_COINS:
                        // Coin multipliers compound, so with both active the global value is
                        // multiplied by both factors.
                        GameAttribute.gameAttribute.globalMultiplyValue *= GameController.instace.doubleCoinsMultiply;
                        break;
                    case Booster.GOLDEN_RAIN:
                        GameAttribute.gameAttribute.globalMultiplyValue *= GameController.instace.goldenRainMultiply;
                        break;
                    case Booster.START:
                        GameAttribute.gameAttribute.startBooster = true;
                        break;
                    case Booster.SUPER_START:
                        GameAttribute.gameAttribute.superStartBooster = true;
                        break;
                }
                // One unit is used per run. The active flag is left as it is here.
                RemoveBooster(b);
            }
        }
    }
}
