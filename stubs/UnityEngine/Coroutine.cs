// Stand-in for the Unity engine's Coroutine: an iterator stepped by the frame loop, waiting on what it yields.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Child, Poll }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        readonly bool nested;
        internal bool done;
        internal Wait wait;
        internal int waitFrame;
        internal float resumeTime;
        object pollTarget;
        Coroutine child;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName, bool nested)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            this.nested = nested;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (endOfFrame) return wait == Wait.EndOfFrame;
            if (Time.frameCount <= waitFrame) return false;
            switch (wait)
            {
                case Wait.NextFrame: return true;
                case Wait.Seconds: return Time.time >= resumeTime;
                case Wait.Poll: return IsDone(pollTarget);
                default: return false;
            }
        }

        static bool IsDone(object target)
        {
            AsyncOperation op = target as AsyncOperation;
            if (op != null) return op.isDone;
            WWW www = target as WWW;
            return www == null || www.isDone;
        }

        internal void Step()
        {
            while (!done)
            {
                if (!Object.IsAlive(owner)) { Stop(); return; }
                wait = Wait.None;
                object current = null;
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                    if (moved) current = routine.Current;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                }
                if (done) return;
                if (!moved) { Finish(); return; }
                if (Suspend(current)) return;
            }
        }

        bool Suspend(object current)
        {
            waitFrame = Time.frameCount;
            if (current is WaitForSeconds)
            {
                wait = Wait.Seconds;
                resumeTime = Time.time + ((WaitForSeconds)current).seconds;
            }
            else if (current is WaitForEndOfFrame) wait = Wait.EndOfFrame;
            else if (current is Coroutine) return WaitFor((Coroutine)current);
            else if (current is IEnumerator)
            {
                var co = new Coroutine(owner, (IEnumerator)current, null, true);
                EngineHost.coroutines.Add(co);
                co.Step();
                return WaitFor(co);
            }
            else if (current is AsyncOperation || current is WWW)
            {
                wait = Wait.Poll;
                pollTarget = current;
            }
            else wait = Wait.NextFrame;
            return true;
        }

        bool WaitFor(Coroutine co)
        {
            if (co.done) return false;
            wait = Wait.Child;
            child = co;
            co.waiters.Add(this);
            return true;
        }

        void Finish()
        {
            done = true;
            Coroutine[] resumed = waiters.ToArray();
            waiters.Clear();
            foreach (Coroutine w in resumed)
            {
                if (w.done || w.child != this) continue;
                w.child = null;
                w.Step();
            }
        }

        internal void Stop()
        {
            done = true;
            waiters.Clear();
            if (child != null && child.nested) child.Stop();
            child = null;
        }
    }
}
