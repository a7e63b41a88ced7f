/*
 * Holds one preload entry in the inspector: a transform to pool and how many copies to make.
 */
using UnityEngine;

    [System.Serializable]
    public class SplashPreloadItem
    {
        public int Count;
        public Transform Item;
        [HideInInspector]
        private string ItemName = "111";

        public void UpdateName()
        {
            // This builds a label such as "Floor(3)", or "null (3)" when no item is set.
            ItemName = (Item != null ? Item.name : "null ") + "(" + Count + ")";
        }
    }
