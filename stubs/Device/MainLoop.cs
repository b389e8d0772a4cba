// The phone's main thread: one queue of work that the dispatcher, timers and awaits post to.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

sealed class MainLoop : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> queue = new();
    readonly Thread thread = Thread.CurrentThread;

    public Action<Exception>? Crashed { get; set; }

    public bool IsDispatchRequired => Thread.CurrentThread != thread;

    public IDispatcher? GetForCurrentThread() => IsDispatchRequired ? null : this;

    public bool Dispatch(Action action)
    {
        Post(_ => action(), null);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new LoopTimer(this);

    public override void Post(SendOrPostCallback d, object? state) => queue.Add((d, state));

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (!IsDispatchRequired) { d(state); return; }
        using var done = new ManualResetEventSlim();
        Post(s => { try { d(s); } finally { done.Set(); } }, state);
        done.Wait();
    }

    /// <summary>Runs work until none arrives for the quiet time, or the limit passes.</summary>
    public void RunUntilIdle(TimeSpan quiet, TimeSpan limit)
    {
        var end = DateTime.UtcNow + limit;
        while (DateTime.UtcNow < end)
        {
            var wait = TimeSpan.FromTicks(Math.Min(quiet.Ticks, Math.Max(0, (end - DateTime.UtcNow).Ticks)));
            if (!queue.TryTake(out var work, wait)) return;
            Run(work);
        }
    }

    /// <summary>Runs work for the whole time given.</summary>
    public void RunFor(TimeSpan time)
    {
        var end = DateTime.UtcNow + time;
        while (DateTime.UtcNow < end)
            if (queue.TryTake(out var work, end - DateTime.UtcNow > TimeSpan.Zero ? end - DateTime.UtcNow : TimeSpan.Zero))
                Run(work);
    }

    void Run((SendOrPostCallback Callback, object? State) work)
    {
        // An exception from queued work stays inside the loop and goes to Crashed, or is dropped
        // when Crashed is null, whereas on Android an uncaught exception on the main thread ends
        // the process.
        try { work.Callback(work.State); }
        catch (Exception e) { Crashed?.Invoke(e); }
    }

    sealed class LoopTimer(MainLoop loop) : IDispatcherTimer
    {
        Timer? timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer is not null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            timer = new Timer(_ => loop.Dispatch(() =>
            {
                if (!IsRunning) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}
