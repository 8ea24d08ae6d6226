// Stands in for Unity's coroutine handle and yield instructions (WaitForSeconds, WaitForEndOfFrame, WaitUntil, AsyncOperation ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait;
    internal int waitFrame;
    internal double resumeAt;
    internal bool done, running, stopRequested;
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
}

public sealed class WaitUntil : CustomYieldInstruction
{
    readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => !predicate();
}

public sealed class WaitWhile : CustomYieldInstruction
{
    readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => predicate();
}

public class AsyncOperation : YieldInstruction
{
    Action<AsyncOperation> handlers;
    public virtual bool isDone => false;
    public float progress => isDone ? 1f : 0f;

    // Unity calls a handler added after completion at once; otherwise the frame loop raises it when done.
    public event Action<AsyncOperation> completed
    {
        add
        {
            if (isDone) { value(this); return; }
            handlers += value;
            Engine.watched.Add(this);
        }
        remove => handlers -= value;
    }

    internal bool RaiseIfDone()
    {
        if (!isDone) return false;
        var h = handlers;
        handlers = null;
        h?.Invoke(this);
        return true;
    }
}
