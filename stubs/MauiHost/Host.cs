// stubs/MauiHost: a stand-in for the MAUI platform host. No machine here has a MAUI platform, so this does the
// host's part and no more: one UI thread with a dispatcher, AppInfo and Launcher, minimal handlers, alerts,
// prompts and action sheets on the console, and typed commands that act on the page as a user would.
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Animations;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using usb2wifi;
using usb2wifi.Controls;

namespace MauiHost;

public sealed class Host
{
    readonly UiThread ui;
    readonly Action<string> output;
    readonly ConcurrentQueue<(TaskCompletionSource<string> Answer, string? Cancel)> questions = new();
    Window window = null!;

    public MainPage Page { get; private set; } = null!;

    /// <summary>True while a prompt or an action sheet waits for its answer.</summary>
    public bool Asking => !questions.IsEmpty;

    Host(Action<string> output)
    {
        this.output = output;
        ui = new UiThread(e => output("[exception] " + e));
    }

    /// <summary>Starts the app as the platform would and returns once MainPage is on its window.</summary>
    public static Host Start(Action<string> output)
    {
        var host = new Host(output);
        DispatcherProvider.SetCurrent(host.ui);
        SetInternal(typeof(AppInfo), "SetCurrent", new HostAppInfo());
        SetInternal(typeof(Launcher), "SetDefault", new HostLauncher(output));
        host.ui.Invoke(host.Build);
        return host;
    }

    object? Build()
    {
        var services = new ServiceCollection();
        services.AddSingleton<IAnimationManager>(new AnimationManager(new UiTicker(ui)));
        // Every alert is printed and answered with true at once, as if accepted; MAUI waits for
        // the user's choice.
        services.AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert",
            (Func<Page, AlertArguments, Task<bool>>)((_, a) => { output($"[{a.Title}] {a.Message}"); return Task.FromResult(true); }));
        services.AddKeyedSingleton<Func<Page, PromptArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayPrompt",
            (Func<Page, PromptArguments, Task<string>>)((_, a) => Ask($"[{a.Title}] {a.Message} ({a.Accept} / {a.Cancel})", a.Cancel)));
        services.AddKeyedSingleton<Func<Page, ActionSheetArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayActionSheet",
            (Func<Page, ActionSheetArguments, Task<string>>)((_, a) => Ask($"[{a.Title}] {string.Join(" | ", a.Buttons.Append(a.Cancel))}", null)));
        var context = new MauiContext(services.BuildServiceProvider());

        var app = (Application)usb2wifi.MauiProgram.CreateMauiApp().Services.GetRequiredService<IApplication>();
        app.Handler = new StubHandler(context);
        window = (Window)((IApplication)app).CreateWindow(null);
        window.Handler = new StubHandler(context);
        var shell = (Shell)window.Page!;
        shell.Handler = new StubHandler(context);
        Page = (MainPage)((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        Page.Handler = new StubHandler(context);
        return null;
    }

    Task<string> Ask(string question, string? cancel)
    {
        var answer = new TaskCompletionSource<string>();
        questions.Enqueue((answer, cancel));
        output(question);
        return answer.Task;
    }

    static void SetInternal(Type type, string method, object value) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, new[] { value });

    /// <summary>Runs one typed line: the answer to an open question, or a command. False after quit.</summary>
    public bool Execute(string line)
    {
        if (questions.TryDequeue(out var question))
        {
            // The app's code after its await is queued on the UI thread before the next line runs.
            question.Answer.SetResult(line == question.Cancel ? null! : line);
            return true;
        }
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        try
        {
            switch (words[0])
            {
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1])));
                    return true;
                case "quit":
                    ui.Invoke(() => { ((IWindow)window).Destroying(); return 0; });
                    return false;
                default:
                    if (ui.Invoke(() => Act(words)) is { } shown)
                        output(shown);
                    return true;
            }
        }
        catch (Exception e)
        {
            output("error: " + (e.InnerException ?? e).Message);
            return true;
        }
    }

    string? Act(string[] words)
    {
        if (words.Length < 2)
            throw new ArgumentException("unknown command " + words[0]);
        var view = Page.FindByName(words[1]) as Element ?? throw new ArgumentException("no view named " + words[1]);
        var rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "click":
                ((IButtonController)view).SendClicked();
                return null;
            case "tap":
                Tap(rest == "" ? view : Descendants(view).OfType<Label>().First(l => l.Text?.Trim() == rest.Trim()));
                return null;
            case "type":
                ((InputView)view).Text = rest;
                return null;
            case "check":
                if (view is Switch s) s.IsToggled = rest == "on";
                else ((CheckBox)view).IsChecked = rest == "on";
                return null;
            case "pick":
                ((Picker)view).SelectedIndex = int.Parse(rest);
                return null;
            case "show":
                return words[1] + ": " + Describe(view);
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static readonly MethodInfo sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!;

    static void Tap(Element element)
    {
        // The tap goes to the nearest view, from the element up, that has a tap gesture.
        for (var e = element; e != null; e = e.Parent)
        {
            if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                sendTapped.Invoke(tap, new object?[] { v, null });
                return;
            }
        }
        throw new ArgumentException("nothing to tap");
    }

    static IEnumerable<Element> Descendants(Element element) =>
        ((IVisualTreeElement)element).GetVisualTreeDescendants().OfType<Element>();

    static string Describe(Element element)
    {
        var parts = new List<string>();
        if (element is VisualElement ve)
            parts.Add((ve.IsVisible ? "shown" : "hidden") + (ve.IsEnabled ? "" : ", disabled") + (ve.TranslationX == 0 ? "" : $", moved to x {ve.TranslationX}"));
        switch (element)
        {
            case GButton b: parts.Add(b.Check ? "checked" : "unchecked"); break;
            case GRadioItem r: parts.Add(r.IsChecked ? "checked" : "unchecked"); break;
            case GSwitcher g: parts.Add(g.Toggle ? "right" : "left"); break;
            case CheckBox c: parts.Add(c.IsChecked ? "checked" : "unchecked"); break;
            case Switch s: parts.Add(s.IsToggled ? "on" : "off"); break;
            case ActivityIndicator a: parts.Add(a.IsRunning ? "running" : "stopped"); break;
            case Picker p: parts.Add($"\"{p.SelectedItem}\""); break;
            case InputView i: parts.Add($"\"{i.Text}\"" + (i is Entry { IsPassword: true } ? ", masked" : "")); break;
            case Label l: parts.Add($"\"{l.Text}\""); break;
            case Button b: parts.Add($"\"{b.Text}\""); break;
            case GGrid grid:
                parts.Add("selected " + grid.SelectedRowIndex);
                var rows = Descendants(grid).OfType<View>().Where(v => v.Parent is Grid)
                    .GroupBy(Grid.GetRow).OrderBy(r => r.Key)
                    .Select(r => "\n  " + string.Join(" | ", r.OrderBy(Grid.GetColumn).Select(Cell)));
                return string.Join(", ", parts) + string.Concat(rows);
            case ContentView:
                parts.AddRange(Descendants(element).Where(e => e is VisualElement { IsVisible: true }).Select(Cell).Where(c => c != ""));
                break;
        }
        return string.Join(", ", parts);
    }

    static string Cell(Element element) => element switch
    {
        Label l => $"\"{l.Text}\"",
        Image { Source: FileImageSource f } => f.File,
        Rating r => new string('*', Descendants(r).OfType<Image>().Count(i => i.Source is FileImageSource { File: "stars.png" })),
        _ => ""
    };
}

/// <summary>The UI thread: one thread that runs queued work in order, also as the app's dispatcher.</summary>
sealed class UiThread : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;

    public UiThread(Action<Exception> onError)
    {
        thread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { onError(e); }
            }
        }) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    public bool IsDispatchRequired => Thread.CurrentThread != thread;
    public bool Dispatch(Action action) { queue.Add(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => Dispatch(action)); return true; }
    /// <summary>
    /// Timers are not supported here: CreateTimer throws, unlike the MAUI dispatcher, which returns
    /// a working timer.
    /// </summary>
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
    public IDispatcher? GetForCurrentThread() => this;

    /// <summary>Runs work on the UI thread and waits for its result.</summary>
    public T Invoke<T>(Func<T> work)
    {
        if (!IsDispatchRequired)
            return work();
        var done = new TaskCompletionSource<T>();
        Dispatch(() => { try { done.SetResult(work()); } catch (Exception e) { done.SetException(e); } });
        return done.Task.GetAwaiter().GetResult();
    }

    sealed class UiContext(UiThread ui) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => ui.Dispatch(() => d(state));
        public override void Send(SendOrPostCallback d, object? state) => ui.Invoke(() => { d(state); return 0; });
    }
}

/// <summary>Animation frames, about 60 a second, run on the UI thread.</summary>
sealed class UiTicker(UiThread ui) : ITicker
{
    System.Threading.Timer? timer;
    public bool IsRunning => timer != null;
    public bool SystemEnabled => true;
    public int MaxFps { get; set; } = 60;
    public Action? Fire { get; set; }
    public void Start() => timer ??= new System.Threading.Timer(_ => ui.Dispatch(() => Fire?.Invoke()), null, 0, 16);
    public void Stop() { timer?.Dispose(); timer = null; }
}

/// <summary>A handler with no platform view: what the app's elements need to count as on a platform.</summary>
sealed class StubHandler(IMauiContext context) : IViewHandler
{
    IElement? element;
    public IMauiContext? MauiContext => context;
    public object? PlatformView { get; } = new();
    public object? ContainerView => null;
    public bool HasContainer { get; set; }
    public IView? VirtualView => element as IView;
    IElement? IElementHandler.VirtualView => element;
    public void SetMauiContext(IMauiContext mauiContext) { }
    public void SetVirtualView(IElement view) => element = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object? args = null) { }
    public void DisconnectHandler() => element = null;
    /// <summary>
    /// Every view measures as zero size here; MAUI's handlers measure the platform view.
    /// </summary>
    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
    public void PlatformArrange(Rect frame) { }
}

sealed class HostAppInfo : IAppInfo
{
    public string PackageName => "usb2wifi";
    public string Name => "usb2wifi";
    public string VersionString => Version.ToString();
    public Version Version => typeof(usb2wifi.MainPage).Assembly.GetName().Version!;
    public string BuildString => Version.Build.ToString();
    /// <summary>
    /// Does nothing here; MAUI's AppInfo opens the app's settings page.
    /// </summary>
    public void ShowSettingsUI() { }
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Unpackaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

/// <summary>Opens no browser: prints the link it was asked to open.</summary>
sealed class HostLauncher(Action<string> output) : ILauncher
{
    /// <summary>
    /// Reports every URI as openable and opens none, unlike MAUI's Launcher, which hands it to the
    /// platform.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) { output("[open] " + uri); return Task.FromResult(true); }
    public Task<bool> OpenAsync(OpenFileRequest request) { output("[open] " + request.File?.FullPath); return Task.FromResult(true); }
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}
