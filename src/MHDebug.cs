/*
 * Forwards error messages to Unity's Debug.LogError.
 */
using UnityEngine;

/// <summary>
/// 日志输出。
/// </summary>
public static class MHDebug
{
    public static void LogError(string _message)
    {
        Debug.LogError(_message);
    }
}
