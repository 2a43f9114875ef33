// Phone stand-in: starts the app as the Android entry (MainApplication) does and plays the device's
// part: its main thread and dispatcher, display, secure storage, alerts, camera frames and a window
// whose pages get handlers and a layout. No MAUI or Android workload runs on these machines.
using System.Collections.Concurrent;
using System.Reflection;
using BarcodeScanner.Mobile;
using ELROTO;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;
using SkiaSharp;
using SkiaSharp.Views.Maui.Controls;

public sealed class Phone : SynchronizationContext, IDispatcher, IDispatcherProvider, IDeviceDisplay, ISecureStorage, IKeyedServiceProvider
{
    static readonly Rect Screen = new(0, 0, 360, 640);
    readonly BlockingCollection<Action> work = new();
    readonly Dictionary<string, string> store = new();
    readonly TextWriter output;
    readonly IServiceProvider services;
    int mainThread;
    int operations;
    SKImage? painted;

    public Window Window { get; }

    public Page CurrentPage => ((Shell)Window.Page!).CurrentPage;

    public Phone(TextWriter output)
    {
        this.output = output;
        DispatcherProvider.SetCurrent(this);
        typeof(SecureStorage).GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [this]);
        typeof(DeviceDisplay).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [this]);
        services = MauiProgram.CreateMauiApp().Services;
        Window = (Window)services.GetRequiredService<IApplication>().CreateWindow(null);
        Window.Handler = new WindowHandler(new MauiContext(this));
        var shell = (Shell)Window.Page!;
        Run(() => ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent());
    }

    /// <summary>
    /// Runs one command of the phone's user, then shows the page.
    /// </summary>
    public void Command(string line)
    {
        var words = line.Split(' ', 2);
        var argument = words.Length > 1 ? words[1] : "";
        Run(() =>
        {
            switch (words[0])
            {
                case "tap":
                    var item = CurrentPage.ToolbarItems.FirstOrDefault(i => i.Text == argument);
                    if (item is not null)
                        ((IMenuItemController)item).Activate();
                    else
                        ((IButtonController)Views<Button>().First(b => b.Text == argument)).SendClicked();
                    break;
                case "type":
                    var nameAndText = argument.Split(' ', 2);
                    CurrentPage.FindByName<Entry>(nameAndText[0]).Text = nameAndText.Length > 1 ? nameAndText[1] : "";
                    break;
                case "back":
                    CurrentPage.Navigation.PopAsync();
                    break;
                case "frame":
                    Views<CameraView>().First().TakeFrame(argument);
                    break;
                case "canvas":
                    File.WriteAllBytes(argument, painted!.Encode(SKEncodedImageFormat.Png, 100).ToArray());
                    break;
                case not "show":
                    throw new ArgumentException($"unknown command {words[0]}");
            }
        });
        Show();
    }

    /// <summary>
    /// Writes the current page as text: its title, menu items and the views that show text.
    /// </summary>
    public void Show()
    {
        var page = CurrentPage;
        output.WriteLine($"== {page.Title} ==");
        foreach (var item in page.ToolbarItems)
            output.WriteLine($"[menu] {item.Text}");
        foreach (var view in page.GetVisualTreeDescendants())
        {
            var line = view switch
            {
                Label label => $"[label] {label.Text}",
                Entry entry => $"[entry {NameOf(entry)}] {entry.Text}",
                Button button => $"[button] {button.Text}",
                Image image => $"[image] {image.Source}",
                _ => null,
            };
            if (line is not null)
                output.WriteLine(line);
        }
    }

    IEnumerable<T> Views<T>() => CurrentPage.GetVisualTreeDescendants().OfType<T>();

    string? NameOf(Element view) =>
        CurrentPage.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).FirstOrDefault(f => f.GetValue(CurrentPage) == view)?.Name;

    /// <summary>
    /// Runs the work on this thread, the phone's main thread, until it and all it started are done,
    /// then gives the shell and the page's new views their handlers and lays the page out.
    /// </summary>
    void Run(Action action)
    {
        mainThread = Environment.CurrentManagedThreadId;
        SetSynchronizationContext(this);
        work.Add(action);
        while ((operations > 0 || work.Count > 0) && work.TryTake(out var next, TimeSpan.FromSeconds(30)))
            next();
        foreach (var view in Views<VisualElement>().Prepend(CurrentPage).Prepend(Window.Page!).Where(v => v.Handler is null))
        {
            if (view is SKCanvasView canvas)
                canvas.PaintSurface += (sender, e) => painted = e.Surface.Snapshot();
            var handler = new ViewHandler();
            handler.SetMauiContext(Window.Handler!.MauiContext!);
            view.Handler = handler;
        }
        ((IView)CurrentPage).Measure(Screen.Width, Screen.Height);
        ((IView)CurrentPage).Arrange(Screen);
    }

    public override void Post(SendOrPostCallback callback, object? state) => work.Add(() => callback(state));

    public override void OperationStarted() => operations++;

    public override void OperationCompleted() => operations--;

    public bool IsDispatchRequired => Environment.CurrentManagedThreadId != mainThread;

    public bool Dispatch(Action action)
    {
        work.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action) => throw new NotSupportedException();

    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();

    public IDispatcher GetForCurrentThread() => this;

    public bool KeepScreenOn { get; set; }

    /// <summary>
    /// 720 by 1280 pixels at density 2: the screen's 360 by 640 units.
    /// </summary>
    public DisplayInfo MainDisplayInfo { get; } = new(Screen.Width * 2, Screen.Height * 2, 2, DisplayOrientation.Portrait, DisplayRotation.Rotation0);

    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged { add { } remove { } }

    public Task<string?> GetAsync(string key) => Task.FromResult(store.GetValueOrDefault(key));

    public Task SetAsync(string key, string value)
    {
        store[key] = value;
        return Task.CompletedTask;
    }

    public bool Remove(string key) => store.Remove(key);

    public void RemoveAll() => store.Clear();

    public object? GetService(Type serviceType) => services.GetService(serviceType);

    public object? GetKeyedService(Type serviceType, object? serviceKey) => serviceKey is "Microsoft.Maui.Controls.DisplayAlert"
        ? new Func<Page, AlertArguments, Task<bool>>(Alert)
        : ((IKeyedServiceProvider)services).GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"no {serviceType} under {serviceKey}");

    /// <summary>
    /// Shows the alert and answers as if its one button, or its accept button, was tapped.
    /// </summary>
    Task<bool> Alert(Page page, AlertArguments alert)
    {
        output.WriteLine($"[alert] {alert.Title}: {alert.Message} [{alert.Accept ?? alert.Cancel}]");
        return Task.FromResult(alert.Accept is not null);
    }

    sealed class WindowHandler : ElementHandler<IWindow, object>
    {
        public WindowHandler(IMauiContext context) : base(new PropertyMapper<IWindow>()) => SetMauiContext(context);

        protected override object CreatePlatformElement() => new();
    }

    /// <summary>
    /// Stands in for a view's platform view: measures and arranges what the view lays out itself.
    /// </summary>
    sealed class ViewHandler() : ViewHandler<IView, object>(new PropertyMapper<IView>())
    {
        protected override object CreatePlatformView() => new();

        public override Size GetDesiredSize(double widthConstraint, double heightConstraint) =>
            VirtualView is ICrossPlatformLayout layout ? layout.CrossPlatformMeasure(widthConstraint, heightConstraint) : Size.Zero;

        public override void PlatformArrange(Rect frame) =>
            (VirtualView as ICrossPlatformLayout)?.CrossPlatformArrange(new Rect(Point.Zero, frame.Size));
    }
}
