/*
 * Hands out progress bars for timed bonuses. Start collects every UIProgressBar under this object,
 * inactive ones included, and an inactive bar counts as free. GetFreeProgressBar takes the first
 * inactive bar, dresses its Icon from the matching bonusSprites entry and activates it, and
 * HideProgressBar frees it again.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ProgressBars : MonoBehaviour {
    
    public static ProgressBars instance;

	private UIProgressBar[] bars;

    [Serializable]
    public class BonusSprite
    {
        public Item.TypeItem type;
        public string sprite;
        public UIAtlas atlas;
        /// <summary>
        /// Applied to the icon's top anchor as its relative value.
        /// </summary>
        public float topSize = 1.6f;
        public float aspect = 1f;
    }

    public List<BonusSprite> bonusSprites = new List<BonusSprite>();

	// Use this for initialization
	void Start () {
		bars = gameObject.GetComponentsInChildren<UIProgressBar>(true);
		if(bars == null)
		{
			Debug.LogException(new Exception("Cannot find progress bars"));
		}

        instance = this;
	}

	public UIProgressBar GetFreeProgressBar(Item.TypeItem bonusType)
	{
		UIProgressBar freeBar = null;

		if(bars != null)
		{
			for(int i = 0; i < bars.Length; i ++)
			{
				if(!bars[i].gameObject.activeSelf)
				{

                    freeBar = bars[i];
                    // Each bar needs a child named Icon that carries a UISprite.
                    UISprite icon = freeBar.transform.FindChild("Icon").gameObject.GetComponent<UISprite>();

                    BonusSprite bonusSprite = bonusSprites.Find(x => x.type == bonusType);
                    // Without a matching entry, the icon keeps the sprite it last showed.
                    if (bonusSprite != null)
                    {
                        icon.atlas = bonusSprite.atlas;
                        icon.spriteName = bonusSprite.sprite;
                        icon.aspectRatio = bonusSprite.aspect;
                        icon.topAnchor.relative = bonusSprite.topSize;
                    }

					ShowProgressBar(freeBar);

					break;
				}
			}
			// Reached with null when every bar is active; it logs and returns null.
			if(freeBar == null)
			{
				Debug.LogException(new Exception("Too many progress bars are requested at the same time"));
			}
		}

		return freeBar;
	}

	public static void ShowProgressBar(UIProgressBar bar)
	{
		NGUITools.SetActive(bar.gameObject, true);
	}

	public static void HideProgressBar(UIProgressBar bar)
	{
		NGUITools.SetActive(bar.gameObject, false);
	}

    public void HideAllProgressBars()
    {
        // Deactivates this object's children, so any bars among them count as free again.
        NGUITools.SetActiveChildren(gameObject, false);
    }

}
