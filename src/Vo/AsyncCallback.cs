using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// The handlers of an AsyncCallback in the order they were added; Invoke runs a snapshot, so a
/// handler may remove itself or others while it runs.
/// </summary>
internal sealed class AsyncHandlerList
{
    private readonly List<Delegate> handlers = new List<Delegate>();

    internal void Add(Delegate handler)
    {
        if (handler != null) this.handlers.Add(handler);
    }

    /// <summary>
    /// Removes the last equal handler, as delegate -= does; an absent one is ignored.
    /// </summary>
    internal void Remove(Delegate handler)
    {
        int index = this.handlers.LastIndexOf(handler);
        if (index >= 0) this.handlers.RemoveAt(index);
    }

    /// <summary>
    /// Runs each handler up to its first await, then awaits it before starting the next; an
    /// exception ends the run and reaches whoever awaits the returned task.
    /// </summary>
    internal async Task Run(Func<Delegate, Task> call)
    {
        foreach (Delegate handler in this.handlers.ToArray())
        {
            await call(handler);
        }
    }
}

/// <summary>
/// An event whose handlers may be async: added with += as void or Task-returning methods and
/// awaited one after another in the order they were added.
/// </summary>
public class AsyncCallback
{
    private readonly AsyncHandlerList handlers = new AsyncHandlerList();

    public static AsyncCallback operator +(AsyncCallback callback, Func<Task> handler) { callback.handlers.Add(handler); return callback; }
    public static AsyncCallback operator +(AsyncCallback callback, Action handler) { callback.handlers.Add(handler); return callback; }
    public static AsyncCallback operator -(AsyncCallback callback, Func<Task> handler) { callback.handlers.Remove(handler); return callback; }
    public static AsyncCallback operator -(AsyncCallback callback, Action handler) { callback.handlers.Remove(handler); return callback; }

    public Task Invoke()
    {
        return this.handlers.Run(h =>
        {
            if (h is Func<Task> f) return f();
            ((Action)h)();
            return Task.CompletedTask;
        });
    }
}

/// <inheritdoc cref="AsyncCallback"/>
public class AsyncCallback<T>
{
    private readonly AsyncHandlerList handlers = new AsyncHandlerList();

    public static AsyncCallback<T> operator +(AsyncCallback<T> callback, Func<T, Task> handler) { callback.handlers.Add(handler); return callback; }
    public static AsyncCallback<T> operator +(AsyncCallback<T> callback, Action<T> handler) { callback.handlers.Add(handler); return callback; }
    public static AsyncCallback<T> operator -(AsyncCallback<T> callback, Func<T, Task> handler) { callback.handlers.Remove(handler); return callback; }
    public static AsyncCallback<T> operator -(AsyncCallback<T> callback, Action<T> handler) { callback.handlers.Remove(handler); return callback; }

    public Task Invoke(T arg)
    {
        return this.handlers.Run(h =>
        {
            if (h is Func<T, Task> f) return f(arg);
            ((Action<T>)h)(arg);
            return Task.CompletedTask;
        });
    }
}

/// <inheritdoc cref="AsyncCallback"/>
public class AsyncCallback<T1, T2>
{
    private readonly AsyncHandlerList handlers = new AsyncHandlerList();

    public static AsyncCallback<T1, T2> operator +(AsyncCallback<T1, T2> callback, Func<T1, T2, Task> handler) { callback.handlers.Add(handler); return callback; }
    public static AsyncCallback<T1, T2> operator +(AsyncCallback<T1, T2> callback, Action<T1, T2> handler) { callback.handlers.Add(handler); return callback; }
    public static AsyncCallback<T1, T2> operator -(AsyncCallback<T1, T2> callback, Func<T1, T2, Task> handler) { callback.handlers.Remove(handler); return callback; }
    public static AsyncCallback<T1, T2> operator -(AsyncCallback<T1, T2> callback, Action<T1, T2> handler) { callback.handlers.Remove(handler); return callback; }

    public Task Invoke(T1 arg1, T2 arg2)
    {
        return this.handlers.Run(h =>
        {
            if (h is Func<T1, T2, Task> f) return f(arg1, arg2);
            ((Action<T1, T2>)h)(arg1, arg2);
            return Task.CompletedTask;
        });
    }
}

/// <inheritdoc cref="AsyncCallback"/>
public class AsyncCallback<T1, T2, T3>
{
    private readonly AsyncHandlerList handlers = new AsyncHandlerList();

    public static AsyncCallback<T1, T2, T3> operator +(AsyncCallback<T1, T2, T3> callback, Func<T1, T2, T3, Task> handler) { callback.handlers.Add(handler); return callback; }
    public static AsyncCallback<T1, T2, T3> operator +(AsyncCallback<T1, T2, T3> callback, Action<T1, T2, T3> handler) { callback.handlers.Add(handler); return callback; }
    public static AsyncCallback<T1, T2, T3> operator -(AsyncCallback<T1, T2, T3> callback, Func<T1, T2, T3, Task> handler) { callback.handlers.Remove(handler); return callback; }
    public static AsyncCallback<T1, T2, T3> operator -(AsyncCallback<T1, T2, T3> callback, Action<T1, T2, T3> handler) { callback.handlers.Remove(handler); return callback; }

    public Task Invoke(T1 arg1, T2 arg2, T3 arg3)
    {
        return this.handlers.Run(h =>
        {
            if (h is Func<T1, T2, T3, Task> f) return f(arg1, arg2, arg3);
            ((Action<T1, T2, T3>)h)(arg1, arg2, arg3);
            return Task.CompletedTask;
        });
    }
}
