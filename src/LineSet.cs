using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows, hides or blinks a line's renderer and raw image in a colour from LineController.
/// </summary>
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
		if (null != base.getTransform.GetComponent<MeshRenderer>())
		{
			this.mGetMeshRenderer = base.getTransform.GetComponent<MeshRenderer>();
			this.mGetMaterial = this.mGetMeshRenderer.material;
		}
		if (null != base.getTransform.GetComponent<RawImage>())
		{
			this.mGetRawImage = base.getTransform.GetComponent<RawImage>();
		}
	}

	public void setAttribute()
	{
		if (this.mSetState)
		{
			if ((bool)this.mGetMaterial)
			{
				// The colour index is only applied while the line is shown; hiding resets it to 0,
				// meaning unset.
				this.mGetMaterial.color = LineController.getInstance.GetColorText(this.mCurrentColor);
			}
			if (this.mSetTwinkle)
			{
				// The coroutine is started by name so that StopCoroutine with the same name can
				// end it. A blink already running is stopped first, so one copy runs.
				base.StopCoroutine("setTwinkle");
				base.StartCoroutine("setTwinkle");
				return;
			}
			base.StopCoroutine("setTwinkle");
			if ((bool)this.mGetMeshRenderer)
			{
				this.mGetMeshRenderer.enabled = true;
			}
			if ((bool)this.mGetRawImage)
			{
				this.mGetRawImage.enabled = true;
			}
			return;
		}
		base.StopCoroutine("setTwinkle");
		if ((bool)this.mGetMeshRenderer)
		{
			this.mGetMeshRenderer.enabled = false;
		}
		if ((bool)this.mGetRawImage)
		{
			this.mGetRawImage.enabled = false;
		}
		this.mCurrentColor = 0;
	}

	private IEnumerator setTwinkle()
	{
		while (this.mSetTwinkle)
		{
			if ((bool)this.mGetMeshRenderer)
			{
				this.mGetMeshRenderer.enabled = true;
			}
			if ((bool)this.mGetRawImage)
			{
				this.mGetRawImage.enabled = true;
			}
			// Blinks with 1 second on and 1 second off, and exits at the loop check once
			// mSetTwinkle is cleared.
			yield return new WaitForSeconds(mWAIT_TIMER);
			if ((bool)this.mGetMeshRenderer)
			{
				this.mGetMeshRenderer.enabled = false;
			}
			if ((bool)this.mGetRawImage)
			{
				this.mGetRawImage.enabled = false;
			}
			yield return new WaitForSeconds(mWAIT_TIMER);
		}
	}

	public void setLineAttribute(int _state, int _twinkle, int _color)
	{
		// Any value above 0 means on.
		this.mSetState = ((_state <= 0) ? false : true);
		this.mSetTwinkle = ((_twinkle <= 0) ? false : true);
		// Once a colour is set, it keeps the lowest index seen until the line is hidden.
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
