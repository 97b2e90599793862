/// <summary>
/// 定时任务：每隔 seconds 秒调用一次 callback(args)，共 count 次，由 TimerController 在主线程执行。
/// </summary>
public class TimerTask
{
    public delegate void TimerCallback(object[] _args);

    //任务所属对象
    internal object mOwner;
    internal TimerCallback mCallback;
    //间隔秒数
    internal float mSeconds;
    //剩余次数
    internal int mCount;
    internal object[] mArgs;
    //下次执行的时间（Time.time）
    internal float mNextTime;

    public TimerTask(object _owner, TimerCallback _callback, float _seconds, int _count, object[] _args)
    {
        mOwner = _owner;
        mCallback = _callback;
        mSeconds = _seconds;
        mCount = _count;
        mArgs = _args;
    }
}
