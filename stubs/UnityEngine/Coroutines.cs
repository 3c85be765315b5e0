// Part of the engine stand-in: steps coroutines and resumes them in the player loop's phases.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            _running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            coroutine.Done = true;
            _running.Remove(coroutine);
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var coroutine in _running.Where(c => c.Owner == (object)owner && match(c)).ToList())
            {
                Stop(coroutine);
            }
        }

        internal static void StopAll(Behaviour owner)
        {
            if (owner is MonoBehaviour behaviour)
            {
                Stop(behaviour, c => true);
            }
        }

        // Resumes the coroutines that wait for this frame's update, or, at the end of the frame, for WaitForEndOfFrame.
        internal static void Resume(bool endOfFrame)
        {
            foreach (var coroutine in _running.ToList())
            {
                if (!coroutine.Done && IsReady(coroutine, endOfFrame))
                {
                    Step(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine, bool endOfFrame)
        {
            var waiting = coroutine.Waiting;
            if (waiting is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.frameCount < coroutine.ReadyFrame)
            {
                return false;
            }
            switch (waiting)
            {
                case WaitForSeconds _:
                    return Time.time >= coroutine.ReadyTime;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        // As in Unity, a coroutine that yielded another resumes as soon as that one ends.
        private static void ResumeWaitingOn(Coroutine finished)
        {
            foreach (var waiting in _running.Where(c => c.Waiting == finished && !c.Done).ToList())
            {
                Step(waiting);
            }
        }

        private static void Step(Coroutine coroutine)
        {
            while (!coroutine.Done)
            {
                var top = coroutine.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(coroutine);
                    return;
                }
                if (!moved)
                {
                    coroutine.Stack.Pop();
                    if (coroutine.Stack.Count == 0)
                    {
                        Stop(coroutine);
                        ResumeWaitingOn(coroutine);
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.Stack.Push(nested);
                    continue;
                }
                coroutine.Waiting = top.Current;
                coroutine.ReadyFrame = Time.frameCount + 1;
                if (top.Current is WaitForSeconds wait)
                {
                    coroutine.ReadyTime = Time.time + wait.Seconds;
                }
                return;
            }
        }
    }
}
