/*
 * Prepares the app at launch. It keeps the screen from sleeping, loads the localization CSV, picks
 * Russian or English from the system language, and then points each reference atlas at an SD or HD
 * atlas chosen by screen width.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

    public class SplashSettings : MonoBehaviour
    {
        public TextAsset loc;
        public List<UIAtlas> atlasRefs;
        public List<string> atlasNames;

        public int highDensityWidth    = 768;

        public string sdSuffix  = "_SD";
        public string hdSuffix  = "_HD";

        public string atlasesPath = "UI_Atlases";

        public void SetEnglish()
        {
            Localization.language = "English";
        }

        public void SetRussian()
        {
            Localization.language = "Russian";
        }

        void Awake()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // The language must be set before SelectDensity, because atlas file names are looked
            // up as localization keys.
            Localization.LoadCSV(loc);
            SelectLanguage();
            SelectDensity();
        }

        void SelectDensity()
        {
            // The two lists pair up by index; when their lengths differ, no atlas is swapped.
            if (atlasRefs.Count != atlasNames.Count)
            {
                Debug.LogError("Incorrect atlases data");
                return;
            }

            string suffix;
            // A width of 768 or less takes the SD suffix, and anything wider takes HD.
            if (Screen.width <= highDensityWidth)
            {
                suffix = sdSuffix;
            }
            else
            {
                suffix = hdSuffix;
            }

            for (int i = 0; i < atlasNames.Count; i++)
            {
                // For example, the path could be "UI_Atlases/" plus the localized name plus "_SD",
                // loaded from Resources.
                string path = string.Format("{0}/{1}{2}", atlasesPath, Localization.Get(atlasNames[i]), suffix);
                GameObject atlasPrefab = Resources.Load(path, typeof(GameObject)) as GameObject;
                // If the prefab is missing, that reference atlas keeps its current replacement.
                if (atlasPrefab != null)
                {
                    atlasRefs[i].replacement = atlasPrefab.GetComponent<UIAtlas>();
                }
            }
        }

        void SelectLanguage()
        {
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                SetRussian();
            }
            else
            {
                SetEnglish();
            }
        }
    }
