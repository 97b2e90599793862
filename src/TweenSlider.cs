/*
 * Tweens the fill amount of a UISprite on the same GameObject, blending linearly from `from` to
 * `to` as the tweener's factor moves.
 */
using UnityEngine;

[UnityEngine.AddComponentMenu("NGUI/Tween/Slider")]
public class TweenSlider : UITweener
{
	
	public float from;
	public float to = 1f;
	
	/// <summary>
	/// For example, from 0.2, to 1 and factor 0.5 give 0.6.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { gameObject.GetComponent<UISprite>().fillAmount = from * (1f - factor) + (to * factor); }


	static public TweenSlider Begin (GameObject go, float duration, float _flllAmount)
	{
		TweenSlider comp = UITweener.Begin<TweenSlider>(go, duration);
		// Starts from the sprite's current fill, so the animation has no jump.
		comp.from = comp.gameObject.GetComponent<UISprite>().fillAmount;
		comp.to = _flllAmount;
		return comp;
	}
}
