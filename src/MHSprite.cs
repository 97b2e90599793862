/*
 * Static helper that adds an NGUI sprite from a cached atlas under a parent, sized pixel-perfect
 * at depth 0.
 */
using UnityEngine;

public class MHSprite
{
    public MHSprite()
    { }

    public static UISprite spriteWithTexture(GameObject _parent, string _atlasName, string _spriteName)
    {
        UIAtlas _atlas = MHResourceCache.getInstance.atlas(_atlasName, false);

        UISprite _uiSprite = NGUITools.AddSprite(_parent, _atlas, _spriteName);

        _uiSprite.MakePixelPerfect();

        _uiSprite.depth = 0;
        return _uiSprite;
    }
}
