/*
 * Android launcher activity that hosts the MAUI app; after base creation it makes the window
 * resize for the soft keyboard and forces right-to-left layout.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;

/// <summary>
/// The listed configuration changes are handled in place instead of restarting the activity.
/// </summary>
[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public sealed class MainActivity : MauiAppCompatActivity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        Window.SetSoftInputMode(SoftInput.AdjustResize);
        Window.DecorView.LayoutDirection = Android.Views.LayoutDirection.Rtl;
    }
}
