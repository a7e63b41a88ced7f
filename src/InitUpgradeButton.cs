/*
 * Drives one upgrade button in the shop. On enable it reads the saved level of its bonus, and it
 * then fills the progress bar and shows the next level's price, or "---" together with the
 * complete marker once the level is out of range. Buying spends the price, raises and saves the
 * level, and redraws the button; when the money is not enough, the shop opens instead.
 */
using UnityEngine;

public class InitUpgradeButton : MonoBehaviour
{
    public Upgrades.Bonuses bonus;
    public GameObject complete;
    public GameObject button;

    private UILabel price;
    private UISprite icon;
    private UIProgressBar progress;
    private UIButtonScale scale;

    /// <summary>
    /// This is false when any child reference could not be found, and then nothing on the widgets
    /// is ever updated.
    /// </summary>
    private bool correctRefs;
    /// <summary>
    /// This is true only while a valid next-level price is shown, so BuyUpgrade does nothing once
    /// the level is maxed.
    /// </summary>
    private bool buyButtonEnabled;

    private int level;
    private int nextLevelPrice;

    void Awake()
    {
        progress = GetComponentInChildren<UIProgressBar>();
        price    = GetComponentInChildren<UILabel>();
        scale    = GetComponentInChildren<UIButtonScale>();

        UISprite[] sprites = GetComponentsInChildren<UISprite>();
        // The icon is matched by the object name "UpgradeIcon"; if several match, the last one
        // found wins.
        foreach (UISprite sprite in sprites)
        {
            string spriteName = sprite.gameObject.name;
            if (spriteName.Equals("UpgradeIcon"))
            {
                icon = sprite;
            }
        }
        
        correctRefs = progress != null && icon != null && 
                      price != null && scale != null;

        if (!correctRefs)
        {
            Debug.LogError("Script is inconsistent with prefab structure");
        }
    }

    void OnEnable()
    {
        level = Upgrades.GetBonusLevel(bonus);
        UpdateLevelDependentInfo();  
    }

    void UpdateLevelDependentInfo()
    {
        if (correctRefs)
        {
            SetProgress();
            SetPrice();
        }
    }

    public void BuyUpgrade()
    {
        if (buyButtonEnabled)
        {
            if (MoneyManager.instance.SpendMoney(false, nextLevelPrice))
            {
                // The local level is increased and saved before the redraw, so the price and the
                // bar move on to the following level.
                level++;
                Upgrades.SetBonusLevel(bonus, level);

                UpdateLevelDependentInfo();
            }
            else
            {
                TitlePanelsManager.instance.ShowShop();
            }
        }
    }

    private void SetProgress()
    {
        // Level indexes this 11-entry table (levels 0 to 10); for example, level 3 shows 0.238.
        float[] progressValues = new float[]
        {
            0f, 0.076f, 0.152f,
            0.238f, 0.324f, 0.419f,
            0.533f, 0.638f, 0.752f,
            0.857f, 1f
        };

        progress.value = progressValues[level];
    }

    private void SetPrice()
    {
        // While the level is below Upgrades.bonusesLevels, the shown price is the price of the
        // level after the current one.
        if (0 <= level && level < Upgrades.bonusesLevels)
        {
            nextLevelPrice = Upgrades.GetBonusPrice(bonus, level);
            price.text = nextLevelPrice.ToString();
            SetBuyButtonEnabled(true);
        }
        else
        {
            price.text = "---";
            SetBuyButtonEnabled(false);
        }
    }

    private void SetBuyButtonEnabled(bool enabled)
    {
        buyButtonEnabled = enabled;
        NGUITools.SetActive(button, enabled);
        NGUITools.SetActive(complete, !enabled);
    }
}
