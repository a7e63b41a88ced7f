// Stand-in for the NGUI interface library: rects with anchors, widgets, labels, sprites, atlases, textures, panels.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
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

    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    public void UpdateAnchors()
    {
        if (isAnchored)
        {
            OnAnchor();
        }
    }

    protected virtual void OnAnchor()
    {
    }

    protected void Update()
    {
        UpdateAnchors();
    }

    // The anchor's edge in this rect's parent space: a widget target gives its own box, anything else the screen.
    protected float Edge(AnchorPoint a, bool horizontal)
    {
        Transform parent = transform.parent;
        Vector3 p = a.target.position - (parent != null ? parent.position : Vector3.zero);
        UIWidget w = a.target.GetComponent<UIWidget>();
        float size = w != null ? (horizontal ? w.width : w.height) : (horizontal ? Screen.width : Screen.height);
        float lo = (horizontal ? p.x : p.y) - size * 0.5f;
        return lo + size * a.relative + a.absolute;
    }
}

public class UIWidget : UIRect
{
    public enum AspectRatioSource
    {
        Free, BasedOnWidth, BasedOnHeight
    }

    public Color color = Color.white;
    public int depth;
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
        get { return mKeep; }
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

    protected override void OnAnchor()
    {
        Vector3 pos = transform.localPosition;
        float x0 = pos.x - mWidth * 0.5f, x1 = pos.x + mWidth * 0.5f;
        float y0 = pos.y - mHeight * 0.5f, y1 = pos.y + mHeight * 0.5f;
        if (leftAnchor.target != null) x0 = Edge(leftAnchor, true);
        if (rightAnchor.target != null) x1 = Edge(rightAnchor, true);
        else if (leftAnchor.target != null) x1 = x0 + mWidth;
        if (leftAnchor.target == null && rightAnchor.target != null) x0 = x1 - mWidth;
        if (bottomAnchor.target != null) y0 = Edge(bottomAnchor, false);
        if (topAnchor.target != null) y1 = Edge(topAnchor, false);
        else if (bottomAnchor.target != null) y1 = y0 + mHeight;
        if (bottomAnchor.target == null && topAnchor.target != null) y0 = y1 - mHeight;
        mWidth = Mathf.Max(Mathf.RoundToInt(x1 - x0), 2);
        mHeight = Mathf.Max(Mathf.RoundToInt(y1 - y0), 2);
        KeepAspect();
        transform.localPosition = new Vector3((x0 + x1) * 0.5f, (y0 + y1) * 0.5f, pos.z);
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
