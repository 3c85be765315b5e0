// Part of the engine stand-in: runs frames as the Unity player does; the start and the tests drive it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        private static readonly List<(Object Target, float Time)> _destroys = new List<(Object, float)>();
        private static readonly List<(MonoBehaviour Target, string Method, float Time, float Repeat)> _invokes = new List<(MonoBehaviour, string, float, float)>();
        private static readonly Stopwatch _pace = Stopwatch.StartNew();

        // Game seconds that each frame lasts.
        public static float FrameTime { get; set; } = 1f / 30f;

        // When set, each frame also waits until FrameTime has passed on the real clock, so that game time keeps
        // pace with the network and a person; tests clear it to run game time ahead.
        public static bool Paced { get; set; } = true;

        public static void RunFrame()
        {
            Time.BeginFrame(FrameTime);
            foreach (var behaviour in _behaviours.ToArray())
            {
                if (behaviour.Live && !behaviour.Started)
                {
                    behaviour.Started = true;
                    Messages.Send(behaviour, "Start", null);
                }
            }
            // Like Unity, FixedUpdate runs once for each fixed step of game time that the frame has passed.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Call("FixedUpdate");
            }
            Call("Update");
            RunInvokes();
            Coroutines.Resume(false);
            Call("LateUpdate");
            Coroutines.Resume(true);
            RunDestroys();
            SceneManager.LoadPending();
            if (Paced)
            {
                var wait = FrameTime - _pace.Elapsed.TotalSeconds;
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
                _pace.Restart();
            }
        }

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count && !Application.QuitRequested; i++)
            {
                RunFrame();
            }
        }

        // Runs frames until that many game seconds (unscaled) have passed.
        public static void RunFor(float seconds)
        {
            var end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end && !Application.QuitRequested)
            {
                RunFrame();
            }
        }

        // Runs frames until the condition holds; false if it still does not after that many real seconds.
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            var end = Time.realtimeSinceStartup + timeoutSeconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup > end || Application.QuitRequested)
                {
                    return false;
                }
                RunFrame();
            }
            return true;
        }

        // Ends the run as quitting the player would, and starts again from one empty scene; for tests.
        public static void Reset()
        {
            foreach (var root in GameObject.Roots.ToList())
            {
                root.DestroyNow();
            }
            _behaviours.Clear();
            _destroys.Clear();
            _invokes.Clear();
            Coroutines.Clear();
            SceneManager.Reset();
            Application.Reset();
        }

        internal static void Register(Behaviour behaviour)
        {
            _behaviours.Add(behaviour);
        }

        internal static void Unregister(Behaviour behaviour)
        {
            _behaviours.Remove(behaviour);
        }

        internal static void SendToAll(string message, object argument)
        {
            foreach (var behaviour in _behaviours.ToArray())
            {
                Messages.Send(behaviour, message, argument);
            }
        }

        internal static void DestroyLater(Object target, float delay)
        {
            _destroys.Add((target, Time.time + delay));
        }

        // A repeat of zero calls once.
        internal static void InvokeLater(MonoBehaviour target, string method, float delay, float repeat)
        {
            _invokes.Add((target, method, Time.time + delay, repeat));
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            _invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        private static void Call(string message)
        {
            foreach (var behaviour in _behaviours.ToArray())
            {
                if (behaviour.Started && behaviour.Live)
                {
                    Messages.Send(behaviour, message, null);
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (var invoke in _invokes.Where(i => i.Time <= Time.time).ToList())
            {
                _invokes.Remove(invoke);
                if (invoke.Target.Destroyed)
                {
                    continue;
                }
                if (invoke.Repeat > 0f)
                {
                    _invokes.Add((invoke.Target, invoke.Method, invoke.Time + invoke.Repeat, invoke.Repeat));
                }
                Messages.Send(invoke.Target, invoke.Method, null);
            }
        }

        private static void RunDestroys()
        {
            foreach (var destroy in _destroys.Where(d => d.Time <= Time.time).ToList())
            {
                _destroys.Remove(destroy);
                destroy.Target.DestroyNow();
            }
        }
    }
}
