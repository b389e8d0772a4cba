/*
 * Android effect that, when attached, switches the hosting activity's window so it resizes when
 * the soft keyboard appears. Detaching leaves that mode unchanged.
 */
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls.Platform;
using Android.Views;

public sealed class SoftInputModeEffect : PlatformEffect
{

    Android.Content.Context _context;

    public SoftInputModeEffect()
    {
    }

    protected override void OnAttached()
    {
        _context = this.Container.Context;

        if (_context != null)
        {
            _context.GetActivity().Window.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }

    protected override void OnDetached()
    {
    }
}
