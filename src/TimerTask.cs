/// <summary>
/// 定时任务：每隔 seconds 秒调用一次 callback(args)，共 count 次，由 TimerController 在主线程执行。
/// </summary>
public class TimerTask
{
    public delegate void TimerCallback(object[] _args);

    //任务所属对象
    public object mOwner;
    public TimerCallback mCallback;
    //间隔秒数
    public float mSeconds;
    //剩余次数
    public int mCount;
    public object[] mArgs;
    //下次执行的时间（Time.time）
    public float mNextTime;

    public TimerTask(object _owner, TimerCallback _callback, float _seconds, int _count, object[] _args)
    {
        mOwner = _owner;
        mCallback = _callback;
        mSeconds = _seconds;
        mCount = _count;
        mArgs = _args;
    }
}
