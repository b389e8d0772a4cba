// Stand-in for MAUI's Android layer: MauiApplication starts the app, MauiAppCompatActivity creates
// its window, and each window and page gets a minimal handler, as the Android handlers would give.
using System.Reflection;
using Android.Runtime;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) => Current = this;

        public static MauiApplication Current { get; private set; } = null!;

        public IServiceProvider Services { get; private set; } = null!;

        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        /// <summary>Installs the platform services, then builds the app.</summary>
        public virtual void OnCreate()
        {
            PlatformServices.Install();
            var mainDispatcher = Dispatcher.GetForCurrentThread()!;
            typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
                .Invoke(null, [new Func<bool>(() => !mainDispatcher.IsDispatchRequired), new Action<Action>(a => mainDispatcher.Dispatch(a))]);
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
        public static MauiAppCompatActivity? Current { get; private set; }

        public Controls.Window? MauiWindow { get; private set; }

        /// <summary>Creates the app's window and gives it and its page a handler.</summary>
        protected virtual void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
            Current = this;
            var context = new MauiContext(new PlatformServiceProvider(MauiApplication.Current.Services));
            var window = (Controls.Window)MauiApplication.Current.Application.CreateWindow(new ActivationState(context));
            PlatformHandler.Attach(window, context);
            window.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(Controls.Window.Page) && window.Page is not null)
                    PlatformHandler.Attach(window.Page, context);
            };
            if (window.Page is not null) PlatformHandler.Attach(window.Page, context);
            MauiWindow = window;
        }

        /// <summary>Runs what Android's activity would run on start.</summary>
        public void Create(Android.OS.Bundle? savedInstanceState = null) => OnCreate(savedInstanceState);
    }

    /// <summary>A handler with no platform view behind it.</summary>
    public sealed class PlatformHandler : ViewHandler<IView, object>
    {
        PlatformHandler() : base(new PropertyMapper<IView, IViewHandler>())
        {
        }

        protected override object CreatePlatformView() => new();

        sealed class WindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow, IElementHandler>())
        {
            protected override object CreatePlatformElement() => new();
        }

        public static void Attach(Element element, IMauiContext context)
        {
            if (element.Handler is not null) return;
            // Every non-window element gets the same handler, with an empty mapper and a bare
            // object as its view, whereas MAUI's Android layer picks a handler per control type
            // that builds a real Android view.
            IElementHandler handler = element is Controls.Window ? new WindowHandler() : new PlatformHandler();
            handler.SetMauiContext(context);
            element.Handler = handler;
            if (element is VisualElement)
                typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    ?.SetValue(element, true);
        }
    }
}

namespace Microsoft.Maui.Platform
{
    /// <summary>
    /// The app's services, plus the platform's dialogs, which MAUI asks for by key.
    /// </summary>
    sealed class PlatformServiceProvider(IServiceProvider services) : IKeyedServiceProvider
    {
        const string DisplayAlertKey = "Microsoft.Maui.Controls.DisplayAlert";

        public object? GetService(Type serviceType) => services.GetService(serviceType);

        /// <summary>
        /// Alert requests go to this program's AlertDialog, which shows nothing and only waits
        /// until Answer is called, instead of a platform dialog.
        /// </summary>
        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            DisplayAlertKey.Equals(serviceKey) && serviceType == typeof(Func<Page, Controls.Internals.AlertArguments, Task<bool>>)
                ? new Func<Page, Controls.Internals.AlertArguments, Task<bool>>(Android.App.AlertDialog.Show)
                : (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType}.");
    }

    public static class AndroidContextExtensions
    {
        public static Android.App.Activity GetActivity(this Android.Content.Context context) =>
            context as Android.App.Activity ?? MauiAppCompatActivity.Current!;
    }
}

/// <summary>MAUI's Android effect: its container is an Android view.</summary>
public abstract class PlatformEffect : Microsoft.Maui.Controls.Platform.PlatformEffect
{
    /// <summary>
    /// Each read builds a new view on the current activity, or else the application context,
    /// instead of returning the view the effect is attached to.
    /// </summary>
    public new Android.Views.View Container =>
        new((Android.Content.Context?)MauiAppCompatActivity.Current ?? Android.App.Application.Context);
}
