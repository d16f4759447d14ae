// Stand-in for the phone: its UI thread. One thread runs a queue with its own SynchronizationContext
// (so `await` comes back to it), the MAUI dispatcher sits on top, and the loop knows when it is idle.
// A tiny handler and a service wrapper give the app's Window what a platform would (see Host.cs).
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;

namespace Phone;

sealed class UiLoop : SynchronizationContext
{
    readonly BlockingCollection<(SendOrPostCallback, object?)> queue = new();
    readonly TaskCompletionSource done = new(TaskCreationOptions.RunContinuationsAsynchronously);
    int busy;        // items queued or running
    int operations;  // async void methods still running (they call OperationStarted/Completed)
    readonly ConcurrentDictionary<Activity, long> requests = new(); // the app's HTTP requests awaiting a reply, by start
    readonly ActivityListener http;
    long lastWork = Environment.TickCount64, lastOperationChange = Environment.TickCount64;

    public UiLoop(Action<Exception> crash)
    {
        Thread = new Thread(() => Run(crash)) { IsBackground = true, Name = "phone UI" };
        Thread.Start();
        http = new ActivityListener
        {
            ShouldListenTo = source => source.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllData,
            ActivityStarted = a => requests[a] = Environment.TickCount64,
            ActivityStopped = a => requests.TryRemove(a, out _),
        };
        ActivitySource.AddActivityListener(http);
    }

    public Thread Thread { get; }
    public Task Done => done.Task;
    public bool HasEnded => done.Task.IsCompleted;
    public bool OnUiThread => Thread.CurrentThread == Thread;
    public int Operations => Volatile.Read(ref operations);

    public override void Post(SendOrPostCallback d, object? state)
    {
        Interlocked.Increment(ref busy);
        try { queue.Add((d, state)); }
        catch (InvalidOperationException) { Interlocked.Decrement(ref busy); } // the phone is off
    }

    public override void Send(SendOrPostCallback d, object? state) => Invoke(() => d(state));
    public override SynchronizationContext CreateCopy() => this;
    public override void OperationStarted() { Interlocked.Increment(ref operations); lastOperationChange = Environment.TickCount64; }
    public override void OperationCompleted() { Interlocked.Decrement(ref operations); lastOperationChange = Environment.TickCount64; }

    /// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown here.</summary>
    public void Invoke(Action action)
    {
        if (OnUiThread) { action(); return; }
        Exception? error = null;
        using var finished = new ManualResetEventSlim();
        Post(_ => { try { action(); } catch (Exception e) { error = e; } finally { finished.Set(); } }, null);
        while (!finished.Wait(100))
            if (HasEnded) throw new InvalidOperationException("The app is not running.");
        if (error != null) ExceptionDispatchInfo.Throw(error);
    }

    /// <summary>
    /// Waits until nothing has run for quietMs and the async void methods started since `baseline`
    /// was taken have finished (or wait for the user, or have not changed for longMs: a countdown
    /// loop, say), and no HTTP reply is awaited (or for longMs already). Timers are not seen otherwise.
    /// </summary>
    public void WaitForIdle(int baseline, Func<bool> waitingForUser, long deadline, int quietMs = 150, int longMs = 2500)
    {
        while (!HasEnded && Environment.TickCount64 < deadline)
        {
            long now = Environment.TickCount64;
            if (Volatile.Read(ref busy) == 0 && now - lastWork >= quietMs &&
                (Operations <= baseline || now - lastOperationChange >= longMs || waitingForUser()) &&
                requests.Values.All(started => now - started >= longMs))
                return;
            Thread.Sleep(10);
        }
    }

    public void End()
    {
        http.Dispose();
        queue.CompleteAdding();
    }

    void Run(Action<Exception> crash)
    {
        SetSynchronizationContext(this);
        foreach (var (d, state) in queue.GetConsumingEnumerable())
        {
            try { d(state); }
            catch (Exception e) { crash(e); }
            finally { lastWork = Environment.TickCount64; Interlocked.Decrement(ref busy); }
        }
        done.SetResult();
    }
}

sealed class LoopDispatcher(UiLoop loop) : IDispatcher
{
    public bool IsDispatchRequired => !loop.OnUiThread;
    public bool Dispatch(Action action) { loop.Post(_ => action(), null); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => Dispatch(action)); return true; }
    public IDispatcherTimer CreateTimer() => new LoopTimer(loop);
}

sealed class LoopTimer(UiLoop loop) : IDispatcherTimer
{
    int generation; // a Stop() or a new Start() retires the ticks already on their way
    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; } = true;
    public bool IsRunning { get; private set; }
    public event EventHandler? Tick;

    public void Start() { if (!IsRunning) { IsRunning = true; Next(++generation); } }
    public void Stop() { IsRunning = false; generation++; }

    void Next(int gen) => Task.Delay(Interval).ContinueWith(_ => loop.Post(_ =>
    {
        if (gen != generation || !IsRunning) return;
        if (!IsRepeating) IsRunning = false;
        Tick?.Invoke(this, EventArgs.Empty);
        if (IsRunning && gen == generation) Next(gen);
    }, null));
}

sealed class LoopDispatcherProvider(UiLoop loop, IDispatcher dispatcher) : IDispatcherProvider
{
    public IDispatcher? GetForCurrentThread() => loop.OnUiThread ? dispatcher : null;
}

/// <summary>
/// The handler a platform would give the Application, the Window and the Window's page: it only
/// carries the MauiContext, finishes NavigationPage navigation and passes other commands on.
/// </summary>
sealed class StubHandler(IMauiContext context, Action<string>? command = null) : IViewHandler
{
    public IMauiContext? MauiContext { get; private set; } = context;
    public IElement? VirtualView { get; private set; }
    IView? IViewHandler.VirtualView => VirtualView as IView;
    public object? PlatformView => null;
    public object? ContainerView => null;
    public bool HasContainer { get; set; }

    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void DisconnectHandler() => VirtualView = null;
    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
    public void PlatformArrange(Rect frame) { }

    public void Invoke(string name, object? args = null)
    {
        if (name == "RequestNavigation" && VirtualView is IStackNavigation nav && args is NavigationRequest request)
            Dispatcher.GetForCurrentThread()!.Dispatch(() => nav.NavigationFinished(request.NavigationStack));
        else
            command?.Invoke(name);
    }
}

/// <summary>The app's services plus the keyed dialog delegates that MAUI looks up for alerts.</summary>
sealed class DialogServices(IServiceProvider inner, Dictionary<(Type, string), object> keyed) : IKeyedServiceProvider
{
    public object? GetService(Type type) => inner.GetService(type);

    public object? GetKeyedService(Type type, object? key) =>
        key is string k && keyed.TryGetValue((type, k), out var service) ? service
        : (inner as IKeyedServiceProvider)?.GetKeyedService(type, key);

    public object GetRequiredKeyedService(Type type, object? key) =>
        GetKeyedService(type, key) ?? throw new InvalidOperationException($"No service {type} keyed '{key}'.");
}
