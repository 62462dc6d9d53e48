// Stand-in for Unity's engine (UnityEngine): a running coroutine, with the nested routines it waits on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Coroutine waitingOn;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool endOfFrame;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool IsDue
        {
            get
            {
                if (waitingOn != null)
                    return waitingOn.finished;
                return !endOfFrame && Time.frameCount >= resumeFrame && Time.time + 1e-4f >= resumeTime;
            }
        }

        /// <summary>
        /// Runs until the next yield that waits, or to the end.
        /// </summary>
        internal void Advance()
        {
            waitingOn = null;
            endOfFrame = false;
            while (!finished)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    finished = true;
                    return;
                }

                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                        finished = true;
                    continue;
                }

                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is Coroutine)
                {
                    if (((Coroutine)current).finished)
                        continue;
                    waitingOn = (Coroutine)current;
                    return;
                }
                if (current is WaitForSeconds)
                {
                    resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                    resumeFrame = Time.frameCount + 1;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    endOfFrame = true;
                    return;
                }
                resumeTime = 0f;
                resumeFrame = Time.frameCount + 1;
                return;
            }
        }
    }
}
