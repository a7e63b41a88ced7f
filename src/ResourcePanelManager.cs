/*
 * Exposes the latest instance as a static for switching the milk, coin, star and plus indicators
 * on or off and for raising the resource panel above the background.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcePanelManager : MonoBehaviour {

    public UIPanel panel;

    public GameObject milk;
    public GameObject coins;
    public GameObject stars;

    public List<GameObject> pluses;

    public static ResourcePanelManager instance;
    void Awake()
    {
        instance = this;
    }

    public void SetPlusesVisibility(bool visible)
    {
        foreach (GameObject plusObj in pluses)
        {
            NGUITools.SetActive(plusObj, visible);
        }
    }

    public void ShowMilk(bool visible)
    {
        NGUITools.SetActive(milk, visible);
    }

    public void ShowCoins(bool visible)
    {
        NGUITools.SetActive(coins, visible);
    }

    public void ShowStars(bool visible)
    {
        NGUITools.SetActive(stars,visible);
    }

    public void ResourcesAboveBackground(bool above)
    {
        // A panel with greater depth draws over one with lower depth, so 1 puts the resources in
        // front.
        panel.depth = above?1:0;
    }
}
