// Replacement for the NGUI interface library: rects with anchors, widgets, labels, sprites, atlases, textures, panels.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public float relative;
        public int absolute;

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }
    public abstract float alpha { get; set; }

    /// <summary>
    /// Does nothing in this stub, while in NGUI it moves the rect's edges to follow its anchors.
    /// </summary>
    public void UpdateAnchors()
    {
    }
}

public class UIWidget : UIRect
{
    public enum AspectRatioSource
    {
        Free, BasedOnWidth, BasedOnHeight
    }

    public Color color = Color.white;
    int mWidth = 100;
    int mHeight = 100;
    float mAspect = 1f;
    AspectRatioSource mKeep;

    public override float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, value); }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, 2); KeepAspect(); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, 2); KeepAspect(); }
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public AspectRatioSource keepAspectRatio
    {
        set { mKeep = value; KeepAspect(); }
    }

    public float aspectRatio
    {
        get { return mAspect; }
        set { mAspect = value; KeepAspect(); }
    }

    void KeepAspect()
    {
        if (mKeep == AspectRatioSource.BasedOnWidth && mAspect > 0f)
        {
            mHeight = Mathf.Max(Mathf.RoundToInt(mWidth / mAspect), 2);
        }
        else if (mKeep == AspectRatioSource.BasedOnHeight)
        {
            mWidth = Mathf.Max(Mathf.RoundToInt(mHeight * mAspect), 2);
        }
    }
}

public class UILabel : UIWidget
{
    public int fontSize = 20;
    public int defaultFontSize = 20;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    // Glyphs are fontSize/2 wide and lines fontSize high; text too big for the widget shrinks as a whole.
    public Vector2 printedSize
    {
        // NGUI measures the label's actual font glyphs here rather than giving every glyph one
        // fixed size.
        get
        {
            if (mText.Length == 0) return Vector2.zero;
            string[] lines = mText.Split('\n');
            int longest = 0;
            foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
            float w = longest * fontSize * 0.5f, h = lines.Length * fontSize;
            float scale = 1f;
            if (w > width) scale = width / w;
            if (h * scale > height) scale = height / h;
            return new Vector2(w * scale, h * scale);
        }
    }
}

public class UISpriteData
{
    public string name;
    public int width, height;
    public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    UIAtlas mReplacement;

    public UIAtlas replacement
    {
        get { return mReplacement; }
        set
        {
            for (UIAtlas a = value; a != null; a = a.mReplacement)
            {
                if (a == this) return;
            }
            mReplacement = value;
        }
    }

    public UISpriteData GetSprite(string name)
    {
        if (mReplacement != null) return mReplacement.GetSprite(name);
        return spriteList.Find(s => s.name == name);
    }

    public UISpriteData AddSprite(string name, int width, int height)
    {
        UISpriteData data = new UISpriteData { name = name, width = width, height = height };
        spriteList.Add(data);
        return data;
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    float mFill = 1f;

    public float fillAmount
    {
        get { return mFill; }
        set { mFill = Mathf.Clamp01(value); }
    }

    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : UIRect
{
    public int depth;
    float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
