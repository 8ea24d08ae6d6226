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

public class AsyncOperation : YieldInstruction
{
    /// <summary>
    /// Never done in this base class; only subclasses that override isDone, such as
    /// UnityWebRequestAsyncOperation, ever release a waiting coroutine.
    /// </summary>
    public virtual bool isDone => false;
}
