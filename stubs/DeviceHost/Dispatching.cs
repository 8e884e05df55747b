// Stand-in for the device's UI thread: one thread runs every UI call in order, as Android's main
// looper does; MAUI's dispatcher and await continuations post to it.
using Microsoft.Maui.Dispatching;
using System.Collections.Concurrent;

namespace DeviceHost;

public sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> _queue = new();
    readonly Thread _thread;
    int _busy;

    public UiThread()
    {
        _thread = new Thread(Loop) { IsBackground = true, Name = "ui" };
        _thread.Start();
    }

    void Loop()
    {
        SetSynchronizationContext(this);
        foreach (var action in _queue.GetConsumingEnumerable())
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine($"(app error) {e}"); }
            finally { Interlocked.Decrement(ref _busy); }
        }
    }

    public void Enqueue(Action action)
    {
        Interlocked.Increment(ref _busy);
        _queue.Add(action);
    }

    /// <summary>Outside work the app awaits (a request on the network) counts as busy until it ends.</summary>
    public void BeginWork() => Interlocked.Increment(ref _busy);
    public void EndWork() => Interlocked.Decrement(ref _busy);

    public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));
    public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
    public override SynchronizationContext CreateCopy() => this;

    /// <summary>Runs the action on the UI thread and waits for it (not for what it starts).</summary>
    public T Invoke<T>(Func<T> func)
    {
        if (Thread.CurrentThread == _thread)
            return func();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Enqueue(() =>
        {
            try { done.SetResult(func()); }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action) => Invoke(() => { action(); return 0; });

    /// <summary>Waits until the UI thread and the work it awaits have been quiet for a while.</summary>
    public void WaitIdle(int quietMs = 300, int maxMs = 15000)
    {
        var start = Environment.TickCount64;
        var quietSince = Environment.TickCount64;
        while (Environment.TickCount64 - start < maxMs)
        {
            Thread.Sleep(20);
            if (Volatile.Read(ref _busy) > 0)
                quietSince = Environment.TickCount64;
            else if (Environment.TickCount64 - quietSince >= quietMs)
                return;
        }
    }

    public IDispatcher GetForCurrentThread() => this;

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    public bool Dispatch(Action action)
    {
        Enqueue(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Enqueue(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new UiTimer(this);

    sealed class UiTimer : IDispatcherTimer
    {
        readonly UiThread _ui;
        Timer _timer;
        public UiTimer(UiThread ui) => _ui = ui;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ => _ui.Enqueue(() =>
            {
                if (!IsRunning) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
