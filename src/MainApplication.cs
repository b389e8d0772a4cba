/*
 * Android application entry point that delegates building the MAUI app to
 * AppBootstrap.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;

[Application]
public sealed class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => AppBootstrap.CreateMauiApp();
}
