/*
 * Plays a fixed six-step bounce on its own GameObject's scale and can repeat it on a timer. begin
 * starts the chain, and each step passes MHAnimate.scaleTo the name of the next step method,
 * scale1 through scale5. The last step passes an empty string. When mIsLoop is set, Update calls
 * begin every mInterval seconds.
 */
using UnityEngine;

public class MHButtonAnimate : MonoBehaviour
{
    /// <summary>
    /// Seconds since the last loop restart. Update resets it to zero instead of subtracting
    /// mInterval, so any overshoot is dropped each cycle.
    /// </summary>
    private float mTime;

    public float mInterval = 1f;

    public float mDuration;

    public UITweener.Method mMethod;

    public bool mIsLoop;

    /// <summary>
    /// Each step's from value equals the previous step's to value, giving 1, 0.7, 1.2, 0.95, 1.05,
    /// 0.97, 1 on x and y, with z fixed at 1. The durations total 0.57 seconds.
    /// </summary>
    private Vector3 mFrom1 = new Vector3(1f, 1f, 1f);

    private Vector3 mTo1 = new Vector3(0.7f, 0.7f, 1f);

    private float mDuration1 = 0.13f;

    private Vector3 mFrom2 = new Vector3(0.7f, 0.7f, 1f);

    private Vector3 mTo2 = new Vector3(1.2f, 1.2f, 1f);

    private float mDuration2 = 0.14f;

    private Vector3 mFrom3 = new Vector3(1.2f, 1.2f, 1f);

    private Vector3 mTo3 = new Vector3(0.95f, 0.95f, 1f);

    private float mDuration3 = 0.1f;

    private Vector3 mFrom4 = new Vector3(0.95f, 0.95f, 1f);

    private Vector3 mTo4 = new Vector3(1.05f, 1.05f, 1f);

    private float mDuration4 = 0.1f;

    private Vector3 mFrom5 = new Vector3(1.05f, 1.05f, 1f);

    private Vector3 mTo5 = new Vector3(0.97f, 0.97f, 1f);

    private float mDuration5 = 0.05f;

    private Vector3 mFrom6 = new Vector3(0.97f, 0.97f, 1f);

    private Vector3 mTo6 = new Vector3(1f, 1f, 1f);

    private float mDuration6 = 0.05f;

    private void Update()
    {
        if (this.mIsLoop)
        {
            this.mTime += Time.deltaTime;
            // With the default mInterval of 1, begin fires about once per second. An mInterval of
            // zero or less calls it every frame.
            if (this.mTime >= this.mInterval)
            {
                this.mTime = 0f;
                this.begin();
            }
        }
    }

    public void begin()
    {
        MHAnimate.scaleTo(gameObject, gameObject, "scale1", this.mFrom1, this.mTo1, this.mDuration1, UITweener.Method.Linear);
    }

    public void scale1()
    {
        MHAnimate.scaleTo(gameObject, gameObject, "scale2", this.mFrom2, this.mTo2, this.mDuration2, UITweener.Method.Linear);
    }

    public void scale2()
    {
        MHAnimate.scaleTo(gameObject, gameObject, "scale3", this.mFrom3, this.mTo3, this.mDuration3, UITweener.Method.Linear);
    }

    public void scale3()
    {
        MHAnimate.scaleTo(gameObject, gameObject, "scale4", this.mFrom4, this.mTo4, this.mDuration4, UITweener.Method.Linear);
    }

    public void scale4()
    {
        MHAnimate.scaleTo(gameObject, gameObject, "scale5", this.mFrom5, this.mTo5, this.mDuration5, UITweener.Method.Linear);
    }

    public void scale5()
    {
        // The final step settles back to the starting scale of 1, and no step name follows it.
        MHAnimate.scaleTo(gameObject, gameObject, string.Empty, this.mFrom6, this.mTo6, this.mDuration6, UITweener.Method.Linear);
    }

    public void destroy()
    {
    }
}
