// Stand-in for Unity's coroutine scheduling (UnityEngine.YieldInstruction, WaitForSeconds, Coroutine, AsyncOperation):
// yield null or a number waits one frame, WaitForSeconds game time, a Coroutine or IEnumerator its end,
// anything with isDone (AsyncOperation, WWW) until it is done. Resumed by Host.Frame after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds_;
        public WaitForSeconds(float seconds) { seconds_ = seconds; }
    }

    // What a coroutine waits on until isDone (AsyncOperation, WWW).
    internal interface IDone { bool isDone { get; } }

    public class AsyncOperation : YieldInstruction, IDone
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> running_ = new List<Coroutine>();
        readonly IEnumerator routine_;
        readonly MonoBehaviour owner_;
        readonly List<Coroutine> waiters_ = new List<Coroutine>();
        object wait_;
        float until_;
        int frame_;
        bool done_;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            owner_ = owner;
            routine_ = routine;
            running_.Add(this);
            Step();
        }

        void Step()
        {
            for (;;)
            {
                bool more = false;
                try { more = routine_.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); }
                if (done_) return;
                if (!more)
                {
                    Stop();
                    foreach (Coroutine w in waiters_) if (!w.done_) w.Step();
                    return;
                }
                wait_ = routine_.Current;
                frame_ = Time.frameCount;
                if (wait_ is WaitForSeconds) until_ = Time.time + ((WaitForSeconds)wait_).seconds_;
                if (wait_ is IEnumerator) wait_ = owner_.StartCoroutine((IEnumerator)wait_);
                var child = wait_ as Coroutine;
                if (child == null) return;
                if (!child.done_) { child.waiters_.Add(this); return; }
            }
        }

        bool Ready()
        {
            if (Time.frameCount <= frame_ || wait_ is Coroutine) return false;
            if (wait_ is WaitForSeconds) return Time.time >= until_;
            return !(wait_ is IDone) || ((IDone)wait_).isDone;
        }

        void Stop()
        {
            done_ = true;
            running_.Remove(this);
        }

        internal static void StepAll()
        {
            foreach (Coroutine c in running_.ToArray()) if (!c.done_ && c.Ready()) c.Step();
        }

        internal static void StopAll(Component owner)
        {
            foreach (Coroutine c in running_.ToArray()) if (c.owner_ == (object)owner) c.Stop();
        }
    }
}
