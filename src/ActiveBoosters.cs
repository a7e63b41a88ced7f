/*
 * Fills a row of child sprites with icons for the boosters that are currently active in Boosters.
 * Awake collects every child UISprite, including inactive ones, clears their sprite names and
 * registers the static instance. SetBoostersIcons then uses the slots in order. When both coin
 * boosters are active, a single x10 icon from a separate atlas takes the first slot. Each other
 * active booster then gets one slot, in enum order. Show and Hide switch the whole object on or
 * off.
 */
using UnityEngine;

public class ActiveBoosters : MonoBehaviour {
    static public ActiveBoosters instance;
    public UISprite[] uiboosters;

    public UIAtlas coinX10Atals;

    public string spriteCoinsX2 = "icn_coin_x2";
    public string spriteCoinsX5 = "icn_coin_x5";
    public string spriteCoinsX10 = "icn_coin_x10";
    public string spriteCoinsStart = "icn_rocket";
    public string spriteCoinsSuperStart = "icn_shark";
	
	// Use this for initialization
	void Awake () {
        // The true argument includes inactive children, so slots hidden in the hierarchy still
        // count.
        uiboosters = GetComponentsInChildren<UISprite>(true);
        foreach (UISprite sprite in uiboosters)
        {
            sprite.spriteName = string.Empty;
        }
        instance = this;
	}

    public void SetBoostersIcons()
    {
        if (uiboosters != null)
        {
            // i is the next free slot, so the number of child sprites must be at least the number
            // of icons shown.
            int i = 0;
            bool coinEnabled = false;
            //combined coins
            if (Boosters.IsActiveBooster(Boosters.Booster.DOUBLE_COINS) && Boosters.IsActiveBooster(Boosters.Booster.GOLDEN_RAIN))
            {
                var sprite = uiboosters[i++];
                sprite.enabled = true;
                sprite.atlas = coinX10Atals;
                sprite.spriteName = spriteCoinsX10;
                // Aspect comes from the atlas sprite's own size, so a 128 by 64 icon gives 2.
                sprite.aspectRatio = (float)sprite.GetAtlasSprite().width / sprite.GetAtlasSprite().height;
                // coinEnabled skips the separate x2 and x5 icons below.
                coinEnabled = true;
            }


            foreach (Boosters.Booster item in Boosters.boostersValues)
            {
                //skip coins when combined
                if (coinEnabled && (item == Boosters.Booster.DOUBLE_COINS || item == Boosters.Booster.GOLDEN_RAIN))
                    continue;

                if (Boosters.IsActiveBooster(item))
                {
                    var sprite = uiboosters[i++];
                    sprite.enabled = true;
                    sprite.spriteName = GetActiveBoosterSpriteName(item);
                    var data = sprite.GetAtlasSprite();
                    // Padding is added on both axes. A sprite 100 wide with 2 and 2 padding and 50
                    // high with no padding gives 104 / 50 = 2.08.
                    sprite.aspectRatio = ((float)data.width + data.paddingLeft + data.paddingRight) /
                        ((float)data.height + data.paddingTop + data.paddingBottom);
                }
            }
        }
    }

    public string GetActiveBoosterSpriteName(Boosters.Booster booster)
    {
        // Boosters with no case log an exception and return the empty string, so the sprite name
        // is cleared.
        string name = string.Empty;
        switch (booster)
        {
            case Boosters.Booster.DOUBLE_COINS:
                name = spriteCoinsX2;
                break;
            case Boosters.Booster.GOLDEN_RAIN:
                name = spriteCoinsX5;
                break;
            case Boosters.Booster.START:
                name = spriteCoinsStart;
                break;
            case Boosters.Booster.SUPER_START:
                name = spriteCoinsSuperStart;
                break;
            default:
                Debug.LogException(new System.Exception("Unknown booster"));
                break;
        }
        return name;
    }

    public void HideActiveBoosters()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public void ShowActiveBoosters()
    {
        NGUITools.SetActive(gameObject, true);
    }
}
