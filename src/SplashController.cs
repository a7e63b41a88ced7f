/*
 * Runs the splash sequence. It fills the object pools in stages, one item per frame, loads the
 * title scene additively, starts its music and waits for loading to finish. It then fades every
 * child alpha tween from 1 to 0 and destroys the splash object four seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

    public class SplashController : MonoBehaviour
    {
        public List<GameObject> FloorPrefabs;
        public List<GameObject> OneTimePrefabs;
 
        public List<SplashPreloadItem> CommonPrefabs;
        public List<SplashPreloadItem> OtherItems;

        public UISprite Sprite1;
        public UISprite Sprite2;

        private void Start()
        {
            // Stored prefs are marked correct before any later code reads them.
            PlayerPrefsSecured.MarkExistingDataAsCorrect();
            StartCoroutine(Preload());
        }

        private IEnumerator Preload()
        {
            // LeanTween is set up for up to 100 tweens before any tweens are made.
            LeanTween.init(100);
            yield return 0;
            yield return 0;


            // Floor prefabs get 3 pooled copies each and one-time prefabs get 1, while the other
            // two lists use each entry's own Count; null entries are skipped.
            foreach (GameObject itemPrefab in FloorPrefabs)
            {
                if (itemPrefab == null)
                {
                    continue;
                }

                PoolManagerHelper.Preload(itemPrefab.transform, 3);
                // Waiting for the end of the frame after each preload spreads the instantiation
                // cost over many frames.
                yield return new WaitForEndOfFrame();
            }
            yield return 0;

            foreach (GameObject itemPrefab in OneTimePrefabs)
            {
                if (itemPrefab == null)
                {
                    continue;
                }

                PoolManagerHelper.Preload(itemPrefab.transform, 1);
                yield return new WaitForEndOfFrame();
            }
            yield return 0;

            foreach (SplashPreloadItem item in CommonPrefabs)
            {
                if (item == null)
                {
                    continue;
                }

                PoolManagerHelper.Preload(item.Item, item.Count);

                yield return new WaitForEndOfFrame();
            }

            foreach (SplashPreloadItem item in OtherItems)
            {
                if (item == null)
                {
                    continue;
                }

                PoolManagerHelper.Preload(item.Item, item.Count);

                yield return new WaitForEndOfFrame();
            }

            yield return Application.LoadLevelAdditiveAsync("TitleScene");
            StartCoroutine(ShowFade());
        }

        private IEnumerator ShowFade()
        {
            SoundManager.PlayConnection("TitleScene", false, 0);
            yield return 0;


            // Fading is held back until the additive load has finished.
            while (Application.isLoadingLevel)
                yield return 0;

            // Passing true includes inactive children, so tweens that are switched off are found
            // too.
            var objs = GetComponentsInChildren<TweenAlpha>(true);

            foreach (var alpha in objs)
            {
                alpha.enabled = true;
                alpha.duration = 1.5f;
                alpha.delay = 1.0f;
                alpha.from = 1;
                alpha.to = 0;

                alpha.PlayForward();
            }

            // Four seconds covers the 1 second delay plus the 1.5 second fade.
            Destroy(gameObject, 4);
        }
    }
