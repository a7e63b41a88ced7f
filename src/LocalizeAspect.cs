/*
 * Sets the sprite's aspect ratio to its atlas sprite's width over height at Start, on each later
 * enable and whenever a localization change sends OnLocalize.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class LocalizeAspect : MonoBehaviour {
    private UISprite sprite;
    private bool mStarted = false;

    void Awake()
    {
        sprite = GetComponent<UISprite>();
    }

    /// <summary>
    /// Until Start has run, the work is left to Start, so it is not done twice.
    /// </summary>
    void OnEnable() { if (mStarted) OnLocalize(); }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize()
    {
        if (sprite == null) return;
        {
            var atlasSprite = sprite.GetAtlasSprite();
            if(atlasSprite == null)
            {
                Debug.LogWarning("Sprite "+sprite.spriteName+" not found");
                return;
            }
            // The float cast avoids integer division; for example, 150 by 100 gives 1.5 rather
            // than 1.
            sprite.aspectRatio = (float)atlasSprite.width/atlasSprite.height;
        }
    }
}
