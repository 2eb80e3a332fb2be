// Unity engine stand-in: MonoBehaviour with coroutines, run by the engine loop (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!gameObjectRef.activeInHierarchy)
            {
                string error = "Coroutine couldn't be started because the the game object '" + name + "' is inactive!";
                Engine.errors.Add(new InvalidOperationException(error));
                Debug.LogError(error);
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Engine.Call(this, methodName)); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToArray()) co.Stop(); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }

    // a running coroutine: a stack of enumerators and what the top one waits for
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float resumeAt;
        int yieldFrame;
        internal Phase phase = Phase.Update;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready(Phase now)
        {
            if (done || now != phase) return false;
            if (phase == Phase.Update && Time.frameCount <= yieldFrame) return false;
            switch (waiting)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        // runs the routine up to its next yield
        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                waiting = y;
                yieldFrame = Time.frameCount;
                phase = Phase.Update;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                else if (y is WaitForFixedUpdate) phase = Phase.Fixed;
                else if (y is WaitForEndOfFrame) phase = Phase.EndOfFrame;
                else if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                return;
            }
        }
    }
}
