/*
 * Blinks between two sprites, swapping which one is active roughly every 0.1 seconds of scaled
 * game time.
 */
using UnityEngine;

    public class LoadingAnimation : MonoBehaviour
    {
        public GameObject Sprite1;
        public GameObject Sprite2;
        private float time = 0f;
        private bool _state = true;
        private float next = 0.1f;

        void SwitchLoadSprite()
        {
            // The first call, made in Start, shows Sprite1 and hides Sprite2.
            NGUITools.SetActive(Sprite1, _state);
            NGUITools.SetActive(Sprite2, !_state);
            _state = !_state;
        }

        void Start()
        {
            SwitchLoadSprite();
        }

        void Update()
        {
            time += Time.deltaTime;
            if(time > next)
            {
                // Resetting to zero drops any overshoot past 0.1, so each interval starts fresh.
                time = 0f;
                SwitchLoadSprite();
            }
        }
    }
