/*
 * Delegate that takes an id, a progress value and a callback receiving a bool result.
 */
using System;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
