using System;

/// <summary>
/// Small helpers for delegates.
/// </summary>
public static class FunUtil
{
    /// <summary>
    /// Invokes the action when it has listeners.
    /// </summary>
    public static void SafePostEvent(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
