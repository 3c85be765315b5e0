// Stand-in for UnityEngine.Coroutine: a running coroutine, a stack of nested enumerators and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            Stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; }

        internal IEnumerator Routine { get; }

        internal Stack<IEnumerator> Stack { get; } = new Stack<IEnumerator>();

        internal object Waiting { get; set; }

        // The first frame whose update may resume it, and the game time a WaitForSeconds waits for.
        internal int ReadyFrame { get; set; }

        internal float ReadyTime { get; set; }

        internal bool Done { get; set; }
    }
}
