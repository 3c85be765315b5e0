using System;
using System.Threading;
using UnityEngine;

namespace Game.Tests
{
    internal static class Frames
    {
        // Frames until the condition holds, with a pause for the socket threads between them; false if it still does
        // not after five seconds.
        internal static bool RunUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                PlayerLoop.RunFrame();
                Thread.Sleep(1);
            }
            return condition();
        }
    }
}
