/*
 * Watches layer 0 of an Animator each frame and fires start and end callbacks for registered
 * clips. addClipWithEvent appends to four parallel lists that share one index. Update matches the
 * current state against the layer names and remembers the matching index. It then adds up time
 * while that state lasts and reports the total when the state changes. CreateWithAnimator must set
 * the Animator before the first Update runs.
 */
using UnityEngine;

public class MHMecAnimator : MHGameObject
{
    float mPlayingTime = 0;
    /// <summary>
    /// The _animator.
    /// </summary>
    Animator _animator;
    public Animator mAnimator
    {
        get
        {
            return _animator;
        }
        set
        {
            _animator = value;
        }
    }
    MHBetterList<string> mAnimNameList = new MHBetterList<string>();
    MHBetterList<string> mLayerAnimNameList = new MHBetterList<string>();
    /// <summary>
    /// Entry i of each list belongs to the i-th clip added; a null entry means that clip has no
    /// callback.
    /// </summary>
    MHBetterList<StartAnimEvent> mStartAnimEventList = new MHBetterList<StartAnimEvent>();
    MHBetterList<EndAnimEvent> mEndAnimEventList = new MHBetterList<EndAnimEvent>();
    public delegate void StartAnimEvent(string _name);
    public delegate void EndAnimEvent(string _name, float _time);

    // Update is called once per frame
    void Update()
    {
        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        // At -1 nothing is being tracked, so the layer names are searched in order and the first
        // one matching the current state is taken.
        if (mPlayingIndex == -1)
        {
            for (int i = 0; i < mLayerAnimNameList.size; ++i)
            {
                if (stateInfo.IsName(mLayerAnimNameList[i]))
                {

                    mPlayingIndex = i;
                    if (mStartAnimEventList[i] != null)
                    {
                        mStartAnimEventList[i](mLayerAnimNameList[i]);
                    }
                    break;
                }
            }
        }
        else
        {
            mPlayingTime += Time.deltaTime;
            // When the tracked state is left, its end callback gets the time summed over the
            // frames after the start was seen. The index then resets to -1 so a new search begins.
            if (!stateInfo.IsName(mLayerAnimNameList[mPlayingIndex]))
            {
                if (mEndAnimEventList[mPlayingIndex] != null)
                {
                    mEndAnimEventList[mPlayingIndex](mLayerAnimNameList[mPlayingIndex],mPlayingTime);
                }
                mPlayingIndex = -1;
                mPlayingTime = 0;
            }
        }
    }
    /// <summary>
    /// The m current playing anim index.
    /// </summary>
    int mPlayingIndex = -1;
    public static MHMecAnimator CreateWithAnimator(GameObject _gameObject, Animator _animator)
    {
        // Reuses an existing component so repeated calls don't add copies, but its Animator is
        // always replaced.
        MHMecAnimator _mecAnimator = _gameObject.GetComponent<MHMecAnimator>();
        if (_mecAnimator == null)
        {
            _mecAnimator = _gameObject.AddComponent<MHMecAnimator>();
        }
        _mecAnimator.mAnimator = _animator;
        return _mecAnimator;
    }
    public void addClipWithEvent(string _name, string _layerName, StartAnimEvent _startAnimEvent = null, EndAnimEvent _endAnimEvent = null)
    {
        mAnimNameList.Add(_name);
        mLayerAnimNameList.Add(_layerName);
        mStartAnimEventList.Add(_startAnimEvent);
        mEndAnimEventList.Add(_endAnimEvent);
    }
}
