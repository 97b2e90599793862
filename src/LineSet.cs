/*
 * Shows, hides or blinks the MeshRenderer and RawImage on this object, and tints the mesh
 * material, driven by integer flags passed to setLineAttribute. setAttribute applies the stored
 * state. Blinking runs as a named coroutine that setAttribute restarts or stops.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LineSet : MHGameObject
{
	private MeshRenderer mGetMeshRenderer;

	private Material mGetMaterial;

	private RawImage mGetRawImage;

	private bool mSetState;

	private bool mSetTwinkle;

	private const float mWAIT_TIMER = 1f;

	private int mCurrentColor;

	private void Start()
	{
		// Either component may be absent, and each later step checks before using it. Reading
		// material gives this renderer its own instanced copy.
		if (null != getTransform.GetComponent<MeshRenderer>())
		{
			this.mGetMeshRenderer = getTransform.GetComponent<MeshRenderer>();
			this.mGetMaterial = this.mGetMeshRenderer.material;
		}
		if (null != getTransform.GetComponent<RawImage>())
		{
			this.mGetRawImage = getTransform.GetComponent<RawImage>();
		}
	}

	public void setAttribute()
	{
		if (this.mSetState)
		{
			if (this.mGetMaterial)
			{
				// Only the mesh material is tinted; the RawImage is only shown or hidden.
				this.mGetMaterial.color = LineController.getInstance.GetColorText(this.mCurrentColor);
			}
			if (this.mSetTwinkle)
			{
				// The coroutine is started by name so that StopCoroutine with the same name can
				// end it. A blink already running is stopped first, so one copy runs.
				StopCoroutine("setTwinkle");
				StartCoroutine("setTwinkle");
				return;
			}
			StopCoroutine("setTwinkle");
			if (this.mGetMeshRenderer)
			{
				this.mGetMeshRenderer.enabled = true;
			}
			if (this.mGetRawImage)
			{
				this.mGetRawImage.enabled = true;
			}
			return;
		}
		StopCoroutine("setTwinkle");
		if (this.mGetMeshRenderer)
		{
			this.mGetMeshRenderer.enabled = false;
		}
		if (this.mGetRawImage)
		{
			this.mGetRawImage.enabled = false;
		}
		this.mCurrentColor = 0;
	}

	private IEnumerator setTwinkle()
	{
		// Alternates on and off for one second each while mSetTwinkle stays true.
		while (this.mSetTwinkle)
		{
			if (this.mGetMeshRenderer)
			{
				this.mGetMeshRenderer.enabled = true;
			}
			if (this.mGetRawImage)
			{
				this.mGetRawImage.enabled = true;
			}
			yield return new WaitForSeconds(mWAIT_TIMER);
			if (this.mGetMeshRenderer)
			{
				this.mGetMeshRenderer.enabled = false;
			}
			if (this.mGetRawImage)
			{
				this.mGetRawImage.enabled = false;
			}
			yield return new WaitForSeconds(mWAIT_TIMER);
		}
	}

	public void setLineAttribute(int _state, int _twinkle, int _color)
	{
		this.mSetState = _state > 0;
		this.mSetTwinkle = _twinkle > 0;
		// Keeps the smallest colour value received since the last hide, with 0 meaning unset: 3
		// then 5 keeps 3, and a later 2 gives 2. Hiding resets it to 0.
		if (this.mCurrentColor == 0)
		{
			this.mCurrentColor = _color;
		}
		if (this.mCurrentColor > _color)
		{
			this.mCurrentColor = _color;
		}
		this.setAttribute();
	}
}
