// Stand-in for NGUI 3.x: widgets hold what the scripts set (nothing is drawn), grids lay out their
// children, tweens run in Update and call their finished callbacks, and UICamera delivers the
// host's clicks, presses and drags as NGUI's camera does.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = "";
    public int maxLineCount;
}

public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    Texture2D m_Texture;

    // The bundle's form of the sprite list: "name:WxH,name:WxH".
    public string sprites
    {
        set
        {
            foreach (string s in value.Split(','))
            {
                string[] p = s.Split(':', 'x');
                spriteList.Add(new UISpriteData { name = p[0], width = int.Parse(p[1]), height = int.Parse(p[2]) });
            }
        }
    }

    public UISpriteData GetSprite(string name)
    {
        foreach (UISpriteData s in spriteList) if (s.name == name) return s;
        return null;
    }

    /// <summary>
    /// Gives a blank 1x1 texture named after the atlas, made on first use, where NGUI's atlas
    /// returns its material's main texture.
    /// </summary>
    public Texture texture
    {
        get
        {
            if (m_Texture == null) m_Texture = new Texture2D(1, 1) { name = name };
            return m_Texture;
        }
    }
}

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
    public Vector2 clipSize;

    // Bottom-left, top-left, top-right and bottom-right corners of the clip area, in world space.
    public Vector3[] worldCorners
    {
        // Always built from the clip rectangle, where an NGUI panel that does not clip gives the
        // corners of its camera's view instead.
        get
        {
            float x0 = clipOffset.x - clipSize.x / 2, x1 = clipOffset.x + clipSize.x / 2;
            float y0 = clipOffset.y - clipSize.y / 2, y1 = clipOffset.y + clipSize.y / 2;
            return new Vector3[] {
                transform.TransformPoint(new Vector3(x0, y0, 0)), transform.TransformPoint(new Vector3(x0, y1, 0)),
                transform.TransformPoint(new Vector3(x1, y1, 0)), transform.TransformPoint(new Vector3(x1, y0, 0)) };
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public bool pressed;
    public int drags;

    /// <summary>
    /// These only record the press and count drags; nothing moves, and ResetPosition does nothing,
    /// where NGUI's scroll view moves its content.
    /// </summary>
    public void Press(bool pressed) { this.pressed = pressed; }
    public void Drag() { drags++; }
    public void ResetPosition() { }
}

public class UIDragScrollView : MonoBehaviour
{
    UIScrollView View { get { return NGUITools.FindInParents<UIScrollView>(transform); } }

    void OnPress(bool pressed) { if (enabled && View != null) View.Press(pressed); }
    void OnDrag(Vector2 delta) { if (enabled && View != null) View.Drag(); }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool repositionNow;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Lays the active children out in cells, row by row.
    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            int col = maxPerLine > 0 ? i % maxPerLine : i, row = maxPerLine > 0 ? i / maxPerLine : 0;
            child.localPosition = new Vector3(col * cellWidth, -row * cellHeight, child.localPosition.z);
            i++;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    /// <summary>
    /// A plain field: nothing clamps it to 0..1 and no change callbacks run, unlike NGUI's value
    /// property.
    /// </summary>
    public float value;
}

public class EventDelegate
{
    public delegate void Callback();

    public Callback callback;
    public bool oneShot;

    public EventDelegate(Callback call) { callback = call; }

    public static void Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        list.Add(new EventDelegate(callback) { oneShot = oneShot });
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
        {
            if (d.oneShot) list.Remove(d);
            if (d.callback != null) d.callback();
        }
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float m_Factor;

    /// <summary>
    /// The factor grows linearly and the tween runs once, with no delay, curve or loop style as
    /// NGUI's tweens have.
    /// </summary>
    void Update()
    {
        m_Factor = duration > 0 ? System.Math.Min(1f, m_Factor + Time.deltaTime / duration) : 1f;
        OnUpdate(m_Factor);
        if (m_Factor >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    public void ResetToBeginning()
    {
        m_Factor = 0f;
        OnUpdate(0f);
    }

    protected abstract void OnUpdate(float factor);

    protected static float Lerp(float a, float b, float f) { return a + (b - a) * f; }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = Lerp(from, to, f);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float f)
    {
        transform.localScale = new Vector3(Lerp(from.x, to.x, f), Lerp(from.y, to.y, f), Lerp(from.z, to.z, f));
    }

    // Tweens the object's scale from where it is to the given scale.
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale t = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        t.from = go.transform.localScale;
        t.to = scale;
        t.duration = duration;
        t.ResetToBeginning();
        t.enabled = true;
        return t;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float f)
    {
        transform.localPosition = new Vector3(Lerp(from.x, to.x, f), Lerp(from.y, to.y, f), Lerp(from.z, to.z, f));
    }
}

public static class NGUITools
{
    public static GameObject GetRoot(GameObject go)
    {
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}

// NGUI's camera sends an event only to an object that is active and whose collider is enabled.
public static class UICamera
{
    static bool Reaches(GameObject go)
    {
        Collider c = go.GetComponent<Collider>();
        return go.activeInHierarchy && c != null && c.enabled;
    }

    public static bool Click(GameObject go)
    {
        if (!Reaches(go)) return false;
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public static bool Press(GameObject go, bool pressed)
    {
        if (!Reaches(go)) return false;
        go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    public static bool Drag(GameObject go, Vector2 delta)
    {
        if (!Reaches(go)) return false;
        go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}
