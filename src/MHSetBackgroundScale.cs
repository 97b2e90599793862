/*
 * On Start, widens the attached UISprite by MHSystem.getWHScale and adds a collider that resizes
 * with it.
 */
using UnityEngine;

public class MHSetBackgroundScale : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        UISprite _sp = GetComponent<UISprite>();
        if (_sp)
        {
            if (!_sp.hasBoxCollider)
            {
                _sp.gameObject.AddComponent<BoxCollider>();
            }
            _sp.autoResizeBoxCollider = true;
            float width = _sp.width;
            // For example, width 100 at scale 1.5 becomes 150, then 170 after the added 20.
            width *= MHSystem.getWHScale();
            _sp.width = (int)width + 20;
        }
    }
}
