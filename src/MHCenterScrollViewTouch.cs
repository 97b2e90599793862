/*
 * Relays press and drag input on this object to the linked MHCenterScrollView. Presses are dropped
 * while that view is disabled; drags are always passed on.
 */
using UnityEngine;

public class MHCenterScrollViewTouch : MonoBehaviour
{
    public MHCenterScrollView mMHCenterScrollView = null;

    public MHCenterScrollViewTouch()
    { }

    void OnPress(bool ifDown)
    {
        if (mMHCenterScrollView.enabled == false)
        {
            return;
        }
        mMHCenterScrollView.Press(ifDown);
    }

    void OnDrag(Vector2 delta)
    {
        mMHCenterScrollView.Drag(delta);
    }
}
