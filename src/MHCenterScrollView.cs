/*
 * Moves its object sideways by drag deltas only while pressed. On release it snaps so the nearest
 * child lands on the parent's x = 0.
 */
using UnityEngine;

/// <summary>
/// 横向拖动的滚动视图：按住时随拖动移动，松开时把离视图中心（父物体本地 x = 0）最近的子物体移到中心。
/// </summary>
public class MHCenterScrollView : MonoBehaviour
{
    //是否按下
    private bool mIsPressed = false;

    public void Press(bool _pressed)
    {
        // Press(true) lets Drag move the view; Press(false) stops dragging and triggers the snap.
        mIsPressed = _pressed;
        if (!_pressed)
        {
            centerOnNearest();
        }
    }

    public void Drag(Vector2 _delta)
    {
        if (!mIsPressed)
        {
            return;
        }
        transform.localPosition += new Vector3(_delta.x, 0, 0);
    }

    //把最近的子物体移到中心
    private void centerOnNearest()
    {
        Transform _parent = transform.parent;
        float _nearestX = 0;
        bool _found = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            Vector3 _world = transform.GetChild(i).position;
            // Child x is measured in the parent's space, the same space as localPosition, so
            // subtracting it centres that child exactly. Without a parent, world x is used.
            float _x = _parent != null ? _parent.InverseTransformPoint(_world).x : _world.x;
            if (!_found || Mathf.Abs(_x) < Mathf.Abs(_nearestX))
            {
                _nearestX = _x;
                _found = true;
            }
        }
        if (_found)
        {
            // Example: the nearest child at parent x = 30 moves the view by −30, putting that
            // child at 0. With no children nothing moves.
            transform.localPosition -= new Vector3(_nearestX, 0, 0);
        }
    }
}
