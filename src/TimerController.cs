/*
 * Lazily created singleton that runs TimerTasks against Time.time. Adding sets the first due time;
 * listenMessage, called each frame, fires due tasks and then reschedules or removes them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 定时任务管理：listenMessage 每帧在主线程调用，执行到时的任务，执行完次数后移除。
/// 回调里增删任务是安全的。
/// </summary>
public class TimerController
{
    private static TimerController mTimerController = null;

    private List<TimerTask> mTaskList = new List<TimerTask>();

    private TimerController()
    {
    }

    public static TimerController getInstance
    {
        get
        {
            if (mTimerController == null)
            {
                mTimerController = new TimerController();
            }
            return mTimerController;
        }
    }

    //添加任务，从现在开始计时
    public void addTimerTask(TimerTask _task)
    {
        // Null or already-listed tasks are ignored, so re-adding a running task does not restart
        // its timer.
        if (_task == null || mTaskList.Contains(_task))
        {
            return;
        }
        // Example: added at Time.time 10 with mSeconds 2, the task is first due at 12.
        _task.mNextTime = Time.time + _task.mSeconds;
        mTaskList.Add(_task);
    }

    public void removeTimerTask(TimerTask _task)
    {
        if (_task == null)
        {
            return;
        }
        mTaskList.Remove(_task);
    }

    public void removeAllTimerTask()
    {
        mTaskList.Clear();
    }

    //主线程每帧调用
    public void listenMessage()
    {
        if (mTaskList.Count == 0)
        {
            return;
        }
        float _now = Time.time;
        // 遍历副本：回调里可以增删任务
        TimerTask[] _tasks = mTaskList.ToArray();
        for (int i = 0; i < _tasks.Length; i++)
        {
            TimerTask _task = _tasks[i];
            // 已被前面的回调移除的任务不再执行
            if (!mTaskList.Contains(_task) || _now < _task.mNextTime)
            {
                continue;
            }
            // A task fires at most once per call even when several intervals have passed.
            // mNextTime advances by one interval, so a late task catches up over later frames. A
            // task added with mCount 0 or less still fires once.
            _task.mCount--;
            if (_task.mCount <= 0)
            {
                // Removed before its callback runs, so the callback can add the same task again
                // and restart it from now.
                mTaskList.Remove(_task);
            }
            else
            {
                _task.mNextTime += _task.mSeconds;
            }
            if (_task.mCallback != null)
            {
                _task.mCallback(_task.mArgs);
            }
        }
    }
}
