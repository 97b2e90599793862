/*
 * Turns EventSystem pointer and selection callbacks into optional delegates that each receive one
 * stored data object. Get attaches or reuses the component on a GameObject and overwrites that
 * data, so every handler sees the last caller's value. Callers then assign onClick and the other
 * fields. Each override does nothing when its delegate is unset, and the event data itself is
 * never passed on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MHUEventTriggerListener : EventTrigger
{
    /// <summary>
    /// Handlers get the object stored in mData, not the pointer or selection event.
    /// </summary>
    public delegate void VoidDelegate(object _data = null);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;

    public static MHUEventTriggerListener Get(GameObject go, object _data = null)
    {
        MHUEventTriggerListener listener = go.GetComponent<MHUEventTriggerListener>();
        if (listener == null) listener = go.AddComponent<MHUEventTriggerListener>();
        // The data is replaced even on a reused listener, which also changes what already assigned
        // handlers receive.
        listener.mData = _data;
        return listener;
    }

    public object mData;

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(mData);
        }

    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(mData);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null)
        {
            onEnter(mData);
        }

    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
        {
            onExit(mData);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(mData);
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null)
        {
            onSelect(mData);
        }
    }

    public override void OnUpdateSelected(BaseEventData eventData)
    {
        if (onUpdateSelect != null)
        {
            onUpdateSelect(mData);
        }
    }
}
