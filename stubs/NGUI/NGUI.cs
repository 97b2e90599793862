// Stand-in for the NGUI pieces the project uses: UITweener, TweenScale, UISprite, UIAtlas, NGUITools.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the tweens: runs from 0 to 1 over duration (linearly), then tells eventReceiver.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear
    }

    public Method method = Method.Linear;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;

    private float mTime;

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// Gets or adds the tween on go and starts it from the beginning; it samples from its next Update,
    /// so fields set right after Begin are used. Duration 0 finishes on that first Update.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
            comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mTime = 0f;
        comp.enabled = true;
        return comp;
    }

    private void Update()
    {
        mTime += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(mTime / duration) : 1f;
        if (t < 1f)
        {
            OnUpdate(t, false);
            return;
        }
        OnUpdate(1f, true);
        // Disabled before the callback, so the callback may start this tween again.
        enabled = false;
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }

    /// <summary>Tweens go's local scale from its current one to scale.</summary>
    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = go.transform.localScale;
        comp.to = scale;
        return comp;
    }
}

public class UISprite : MonoBehaviour
{
    public UIAtlas atlas;
    public string spriteName;
    public int depth;
    public float fillAmount = 1f;
    /// <summary>While true, setting width/height sizes the BoxCollider to match.</summary>
    public bool autoResizeBoxCollider;

    private int mWidth = 100;
    private int mHeight = 100;

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; ResizeCollider(); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; ResizeCollider(); }
    }

    public bool hasBoxCollider
    {
        get { return GetComponent<BoxCollider>() != null; }
    }

    /// <summary>Sizes the sprite to its atlas entry's pixels.</summary>
    public void MakePixelPerfect()
    {
        UISpriteData data = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (data == null)
            return;
        width = data.width;
        height = data.height;
    }

    private void ResizeCollider()
    {
        if (!autoResizeBoxCollider)
            return;
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
            box.size = new Vector3(mWidth, mHeight, box.size.z);
    }
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    /// <summary>The entry named name, or null.</summary>
    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}

[System.Serializable]
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public static class NGUITools
{
    /// <summary>New child of parent holding a sprite of atlas, drawn above its sibling sprites.</summary>
    public static UISprite AddSprite(GameObject parent, UIAtlas atlas, string spriteName)
    {
        int depth = -1;
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            UISprite sibling = parent.transform.GetChild(i).GetComponent<UISprite>();
            if (sibling != null && sibling.depth > depth)
                depth = sibling.depth;
        }

        GameObject go = new GameObject(spriteName);
        go.layer = parent.layer;
        go.transform.SetParent(parent.transform, false);
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        sprite.depth = depth + 1;
        return sprite;
    }
}
