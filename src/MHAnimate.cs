/*
 * Scales an object between two sizes with an NGUI tween, setting start scale, easing and an
 * optional end callback.
 */
using UnityEngine;

/// <summary>
/// NGUI 缩放动画；callbackName 不为空时，结束后在 receiver 上调用该方法。
/// </summary>
public static class MHAnimate
{
    public static void scaleTo(GameObject _go, GameObject _receiver, string _callbackName, Vector3 _from, Vector3 _to, float _duration, UITweener.Method _method)
    {
        TweenScale _tween = TweenScale.Begin(_go, _duration, _to);
        // Set after Begin so it overrides the start value Begin took from the current scale.
        _tween.from = _from;
        _tween.method = _method;
        // 同一物体上的缩放动画会被重用，没有回调时要清掉上一次的回调
        bool _hasCallback = !string.IsNullOrEmpty(_callbackName);
        _tween.eventReceiver = _hasCallback ? _receiver : null;
        _tween.callWhenFinished = _hasCallback ? _callbackName : null;
    }
}
