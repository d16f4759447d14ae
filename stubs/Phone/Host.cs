// Stand-in for the phone: the host. It starts the real app headless (MauiProgram.CreateMauiApp() on
// its own UI thread, the window through IApplication.CreateWindow, as Android does), shows alerts
// and takes input. The tests use it directly; Program.cs wraps it in a console loop.
using System.Globalization;
using System.Runtime.CompilerServices;
using CommunityToolkit.Maui.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;

namespace Phone;

/// <summary>An alert, action sheet or prompt waiting for an answer.</summary>
public sealed class Alert
{
    public required string Kind { get; init; } // "alert", "action sheet" or "prompt"
    public string? Title { get; init; }
    public string? Message { get; init; }
    public required IReadOnlyList<string> Buttons { get; init; }
    internal Action<string> Complete { get; init; } = _ => { };
}

public sealed partial class Host : IDisposable
{
    static Host? current;
    readonly UiLoop loop;
    readonly List<Alert> alerts = new();
    readonly List<string> opened = new();
    readonly List<Exception> errors = new();
    Window window = null!;
    bool stopped;

    Host(string dataFolder, TextWriter log)
    {
        DataFolder = dataFolder;
        Log = log;
        loop = new UiLoop(e =>
        {
            lock (errors) errors.Add(e);
            Log.WriteLine("[crash] " + e);
        });
    }

    /// <summary>Where the phone prints what the app opens, alerts as they come, and crashes.</summary>
    public TextWriter Log { get; set; }
    public string DataFolder { get; }
    public Window Window => window;
    /// <summary>True once the app quit itself (Application.Quit) or the host was stopped.</summary>
    public bool Ended => loop.HasEnded;
    public Task Exited => loop.Done;
    /// <summary>What the app opened, in order: "[browser] URL", "[dialer] NUMBER", "[email] ...".</summary>
    public IReadOnlyList<string> Opened { get { lock (opened) return opened.ToList(); } }
    public string? LastUrl => Opened.LastOrDefault(o => o.StartsWith("[browser] "))?["[browser] ".Length..];
    /// <summary>Exceptions that reached the UI loop (a real phone would have crashed).</summary>
    public IReadOnlyList<Exception> Errors { get { lock (errors) return errors.ToList(); } }
    /// <summary>The alert on screen (the oldest pending), or null.</summary>
    public Alert? CurrentAlert { get { lock (alerts) return alerts.FirstOrDefault(); } }

    /// <summary>
    /// Boots the app (as notes/headless-maui.md describes) and waits until it is idle. Essentials and
    /// the dispatcher are process-wide, so one host runs at a time: Stop it before the next Start.
    /// </summary>
    public static Host Start(string dataFolder, TextWriter? log = null)
    {
        if (current is { Ended: true }) current.Stop(); // the app quit itself
        if (current != null) throw new InvalidOperationException("A phone host is already running; Stop it first.");
        var host = current = new Host(Path.GetFullPath(dataFolder), log ?? Console.Out);
        try
        {
            host.loop.Invoke(host.Boot);
            host.Settle(0);
            return host;
        }
        catch
        {
            host.Stop();
            throw;
        }
    }

    void Boot()
    {
        // Before any BindableObject exists: each captures the dispatcher of its thread.
        DispatcherProvider.SetCurrent(new LoopDispatcherProvider(loop, new LoopDispatcher(loop)));
        DeviceServices.Install(DataFolder, typeof(MauiAppOnlineBooking.MauiProgram).Assembly, Record);
        var mauiApp = MauiAppOnlineBooking.MauiProgram.CreateMauiApp(); // on this thread: MainThread is this one
        var context = new MauiContext(new DialogServices(mauiApp.Services, new()
        {
            [(typeof(Func<Page, AlertArguments, Task<bool>>), "Microsoft.Maui.Controls.DisplayAlert")] =
                new Func<Page, AlertArguments, Task<bool>>((_, a) =>
                    Show("alert", a.Title, a.Message, [a.Accept, a.Cancel], answer => a.Accept != null && Same(answer, a.Accept))),
            [(typeof(Func<Page, ActionSheetArguments, Task<string>>), "Microsoft.Maui.Controls.DisplayActionSheet")] =
                new Func<Page, ActionSheetArguments, Task<string>>((_, a) =>
                    Show("action sheet", a.Title, null, [a.Destruction, .. a.Buttons, a.Cancel], answer => answer)),
            [(typeof(Func<Page, PromptArguments, Task<string>>), "Microsoft.Maui.Controls.DisplayPrompt")] =
                new Func<Page, PromptArguments, Task<string>>((_, a) =>
                    Show("prompt", a.Title, a.Message, [a.Accept, a.Cancel], answer => Same(answer, a.Cancel) ? null! : answer)),
        }));
        var app = (Application)mauiApp.Services.GetRequiredService<IApplication>(); // App() runs here
        app.Handler = new StubHandler(context, command =>
        {
            if (command != "Terminate") return; // Application.Quit()
            Log.WriteLine("[phone] the app quit");
            loop.End();
        });
        window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
        window.Handler = new StubHandler(context);
        // Window.Page needs a handler, again after each MainPage change, for alerts to be shown.
        window.PropertyChanging += (_, e) => { if (e.PropertyName == "Page" && window.Page != null) window.Page.Handler = null; };
        window.PropertyChanged += (_, e) => { if (e.PropertyName == "Page" && window.Page != null) window.Page.Handler ??= new StubHandler(context); };
        // Platform-enabled pages show alerts at once. StartPage's alerts from inside App() are parked
        // by MAUI until its first NavigatedTo, which the stub handlers bring about.
        window.DescendantAdded += (_, e) => { if (e.Element is Page p) p.IsPlatformEnabled = true; };
        foreach (var page in Descendants(window).OfType<Page>()) page.IsPlatformEnabled = true;
        window.Page!.Handler = new StubHandler(context);
        ((IWindow)window).Created(); // OnStart
        ((IWindow)window).Activated();
    }

    /// <summary>Ends the app and its UI thread; safe to call twice. The next Start boots a new app.</summary>
    public void Stop()
    {
        if (stopped) return;
        stopped = true;
        lock (alerts) alerts.Clear();
        loop.End();
        if (!loop.OnUiThread) loop.Thread.Join(5000);
        foreach (var popup in Popup.Opened.ToList()) popup.Close();
        if (current == this) current = null;
    }

    public void Dispose() => Stop();

    /// <summary>Runs the action on the app's UI thread and waits for it.</summary>
    public void Do(Action action) => loop.Invoke(action);

    public T Do<T>(Func<T> function)
    {
        T result = default!;
        loop.Invoke(() => result = function());
        return result;
    }

    /// <summary>
    /// Waits until the app is idle: UI queue quiet, the app's async handlers done (or waiting for an
    /// answer, or unchanged for 2.5 s, as a countdown), a Shell tab's page created as a platform
    /// would. Inputs wait only for the handlers they started.
    /// </summary>
    public void Settle() => Settle(0);

    void Settle(int baseline)
    {
        long deadline = Environment.TickCount64 + 30000;
        while (!Ended)
        {
            loop.WaitForIdle(baseline, () => CurrentAlert != null, deadline);
            if (Ended || Environment.TickCount64 >= deadline || !Do(CreateShellPage)) return;
        }
    }

    bool CreateShellPage()
    {
        if (window.Page is not Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController { Page: null } content })
            return false;
        content.GetOrCreateContent();
        return true;
    }

    void Input(Action action)
    {
        if (Ended) throw new InvalidOperationException("The app is not running.");
        int baseline = loop.Operations;
        Do(action);
        Settle(baseline);
    }

    /// <summary>Lets the given seconds pass (countdowns run), then waits until idle.</summary>
    public void Wait(double seconds)
    {
        int baseline = loop.Operations;
        Thread.Sleep(TimeSpan.FromSeconds(seconds));
        Settle(baseline);
    }

    void Record(string what)
    {
        lock (opened) opened.Add(what);
        Log.WriteLine(what);
    }

    Task<T> Show<T>(string kind, string? title, string? message, List<string?> buttons, Func<string, T> result)
    {
        var tcs = new TaskCompletionSource<T>();
        var shown = buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => b!).ToList();
        Alert alert = null!;
        alert = new Alert
        {
            Kind = kind, Title = title, Message = message, Buttons = shown,
            Complete = answer => { lock (alerts) alerts.Remove(alert); tcs.TrySetResult(result(answer)); },
        };
        lock (alerts) alerts.Add(alert);
        Log.WriteLine($"[{kind}] {title}: {message} [{string.Join("] [", shown)}]");
        return tcs.Task;
    }

    /// <summary>Presses a button of the alert on screen; any other text answers a prompt.</summary>
    public void Answer(string button) => Input(() =>
    {
        var alert = CurrentAlert ?? throw new InvalidOperationException("No alert is open.");
        var pressed = alert.Buttons.FirstOrDefault(b => Same(b, button));
        if (pressed == null && alert.Kind != "prompt")
            throw new InvalidOperationException($"The {alert.Kind} has no button \"{button}\": {string.Join(", ", alert.Buttons)}.");
        alert.Complete(pressed ?? button);
    });

    static bool Same(string? a, string? b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    // Input names its element by its number on the screen, else by x:Name, else by its text.

    /// <summary>Taps a button, image button, tap gesture, check box or Shell tab.</summary>
    public void Tap(int n) => Touch(n, Press);
    public void Tap(string nameOrText) => Touch(nameOrText, Press);
    public void TapText(string text) => Touch(text, Press);
    /// <summary>Ticks or unticks a check box.</summary>
    public void Check(int n) => Touch(n, Tick);
    public void Check(string nameOrText) => Touch(nameOrText, Tick);
    /// <summary>Types into an entry (replacing its text, as a user who clears it first).</summary>
    public void Type(int n, string text) => Touch(n, e => Enter(e, text));
    public void Type(string nameOrText, string text) => Touch(nameOrText, e => Enter(e, text));
    /// <summary>Picks a picker's item by its text (exact, else the first that contains it).</summary>
    public void Pick(int n, string item) => Touch(n, e => Choose(e, item));
    public void Pick(string nameOrText, string item) => Touch(nameOrText, e => Choose(e, item));
    /// <summary>Sets a date picker to a date written dd/MM/yyyy.</summary>
    public void Date(int n, string date) => Touch(n, e => SetDate(e, date));
    public void Date(string nameOrText, string date) => Touch(nameOrText, e => SetDate(e, date));

    void Touch(object target, Action<Element> act)
    {
        var element = Touchable(target);
        Input(() =>
        {
            NoAlert();
            if (element is VisualElement { IsEnabled: false }) throw new InvalidOperationException("It is disabled.");
            act(element);
        });
    }

    [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "SendTapped")]
    static extern void SendTapped(TapGestureRecognizer recognizer, View sender, Func<IElement?, Microsoft.Maui.Graphics.Point?>? position);

    void Press(Element element)
    {
        switch (element)
        {
            case IButton button: button.Pressed(); button.Released(); button.Clicked(); break;
            case CheckBox box: box.IsChecked = !box.IsChecked; break;
            case ShellSection tab: ((Shell)window.Page!).CurrentItem = tab; break;
            case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    SendTapped(tap, view, null);
                break;
            default: throw new InvalidOperationException($"{element.GetType().Name} is not tapped: use type, pick or date.");
        }
    }

    void Tick(Element e) => Press(e as CheckBox ?? throw new InvalidOperationException($"{e.GetType().Name} is not a check box."));

    static void Enter(Element element, string text)
    {
        if (element is not InputView input || input.IsReadOnly) throw new InvalidOperationException($"{element.GetType().Name} takes no typing.");
        input.Text = text.Length > input.MaxLength ? text[..input.MaxLength] : text;
    }

    static void Choose(Element element, string item)
    {
        if (element is not Picker picker) throw new InvalidOperationException($"{element.GetType().Name} is not a picker.");
        var items = picker.Items.ToList();
        int index = items.FindIndex(i => Same(i, item));
        if (index < 0) index = items.FindIndex(i => i.Contains(item, StringComparison.OrdinalIgnoreCase));
        picker.SelectedIndex = index >= 0 ? index : throw new InvalidOperationException($"No item \"{item}\" in: {string.Join(", ", items)}.");
    }

    static void SetDate(Element element, string date)
    {
        if (element is not DatePicker picker) throw new InvalidOperationException($"{element.GetType().Name} is not a date picker.");
        var day = DateTime.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
        if (day < picker.MinimumDate || day > picker.MaximumDate)
            throw new InvalidOperationException($"The date picker allows {picker.MinimumDate:dd/MM/yyyy} to {picker.MaximumDate:dd/MM/yyyy}.");
        picker.Date = day;
    }

    /// <summary>Pulls to refresh the first refresh view of the page on top.</summary>
    public void Refresh() => Input(() =>
    {
        NoAlert();
        var view = Visible(TopPage()!).OfType<RefreshView>().FirstOrDefault(r => r.IsEnabled && r.IsRefreshEnabled)
            ?? throw new InvalidOperationException("Nothing on this page can be pulled to refresh.");
        view.IsRefreshing = true;
    });

    /// <summary>Presses the hardware back button.</summary>
    public void Back() => Input(() =>
    {
        NoAlert();
        if (!((IWindow)window).BackButtonClicked()) Log.WriteLine("[phone] back: nothing to go back to");
    });

    void NoAlert()
    {
        if (CurrentAlert is { } a) throw new InvalidOperationException($"An {a.Kind} is open: answer it first.");
    }
}
