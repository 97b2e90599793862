/*
 * Watches a Unity Animation each frame and turns the state of registered clips into start and end
 * callbacks. addClipWithEvent fills three parallel lists that share one index. While idle, Update
 * polls for the first registered clip that is playing. It then times that clip until it stops and
 * reports the elapsed seconds.
 */
using UnityEngine;

public class MHAnimation : MHGameObject
{
    private float mPlayingTime;

    private UnityEngine.Animation _animation;

    private MHBetterList<string> mAnimNameList = new MHBetterList<string>();

    private MHBetterList<StartAnimEvent> mStartAnimEventList = new MHBetterList<StartAnimEvent>();

    private MHBetterList<EndAnimEvent> mEndAnimEventList = new MHBetterList<EndAnimEvent>();

    /// <summary>
    /// Index into the parallel lists of the clip being timed, or -1 while nothing registered is
    /// tracked.
    /// </summary>
    private int mPlayingIndex = -1;

    public UnityEngine.Animation mAnimation
    {
        get
        {
            return this._animation;
        }
        set
        {
            this._animation = value;
        }
    }

    private void Update()
    {
        // Lower indices win. If several registered clips play at once, only the first one found is
        // tracked, and the others are reported only if a later scan still finds them playing.
        if (this.mPlayingIndex == -1)
        {
            for (int i = 0; i < this.mAnimNameList.size; i++)
            {
                if (this._animation.IsPlaying(this.mAnimNameList[i]))
                {
                    this.mPlayingIndex = i;
                    if (this.mStartAnimEventList[i] != null)
                    {
                        this.mStartAnimEventList[i](this.mAnimNameList[i]);
                    }
                    break;
                }
            }
        }
        else
        {
            // The detection frame adds no time, but the frame that notices the stop does, so the
            // reported time counts whole frames after the start was seen.
            this.mPlayingTime += Time.deltaTime;
            if (!this._animation.IsPlaying(this.mAnimNameList[this.mPlayingIndex]))
            {
                if (this.mEndAnimEventList[this.mPlayingIndex] != null)
                {
                    this.mEndAnimEventList[this.mPlayingIndex](this.mAnimNameList[this.mPlayingIndex], this.mPlayingTime);
                }
                // Resetting both fields returns to scanning, so the same clip fires its callbacks
                // again when it is replayed.
                this.mPlayingIndex = -1;
                this.mPlayingTime = 0f;
            }
        }
    }

    public static MHAnimation CreateWithAnimator(GameObject _gameObject, UnityEngine.Animation _animation)
    {
        // Reuses an existing component, so repeated calls keep one instance and its registered
        // clips and only swap the Animation reference.
        MHAnimation animation = _gameObject.GetComponent<MHAnimation>();
        if (animation == null)
        {
            animation = _gameObject.AddComponent<MHAnimation>();
        }
        animation.mAnimation = _animation;
        return animation;
    }

    public void addClipWithEvent(string _name, StartAnimEvent _startAnimEvent = null, EndAnimEvent _endAnimEvent = null)
    {
        // All three lists grow together to keep their indices aligned. A duplicate name is only
        // ever matched at its first index.
        this.mAnimNameList.Add(_name);
        this.mStartAnimEventList.Add(_startAnimEvent);
        this.mEndAnimEventList.Add(_endAnimEvent);
    }

    public delegate void StartAnimEvent(string _name);

    public delegate void EndAnimEvent(string _name, float _time);
}
