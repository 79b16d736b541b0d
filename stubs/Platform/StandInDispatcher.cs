// Stand-in for the phone's main-thread dispatcher (Microsoft.Maui.Dispatching on Android).
// This host has no UI thread: dispatched work runs at once on the calling thread, so
// IsDispatchRequired is always false; timers tick on the thread pool.

namespace Cynolin.AutoDb.Platform;

/// <summary>Hands every thread the same inline dispatcher.</summary>
public sealed class StandInDispatcherProvider : IDispatcherProvider
{
    private readonly StandInDispatcher _dispatcher = new();

    public IDispatcher GetForCurrentThread() => _dispatcher;
}

public sealed class StandInDispatcher : IDispatcher
{
    public bool IsDispatchRequired => false;

    public bool Dispatch(Action action)
    {
        action();
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => action(), TaskScheduler.Default);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new StandInDispatcherTimer();
}

public sealed class StandInDispatcherTimer : IDispatcherTimer
{
    private readonly object _lock = new();
    private Timer _timer;

    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; } = true;
    public bool IsRunning { get; private set; }

    public event EventHandler Tick;

    public void Start()
    {
        lock (_lock)
        {
            if (IsRunning)
            {
                return;
            }
            IsRunning = true;
            _timer = new Timer(_ => OnTick(), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }
    }

    public void Stop()
    {
        lock (_lock)
        {
            IsRunning = false;
            _timer?.Dispose();
            _timer = null;
        }
    }

    private void OnTick()
    {
        if (!IsRepeating)
        {
            Stop();
        }
        Tick?.Invoke(this, EventArgs.Empty);
    }
}
