using System;

/// <summary>
/// Small helpers for delegates.
/// </summary>
public static class FunUtil
{
    /// <summary>
    /// Invokes the action when it has listeners.
    /// </summary>
    public static void SafePostEvent(Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
