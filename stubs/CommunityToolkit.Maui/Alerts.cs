// Stand-in for the CommunityToolkit.Maui package (not served here): only the toast and snackbar
// members the app calls. A shown alert is handed to AlertLog, where the device stand-in prints it.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }

    public sealed class SnackbarOptions
    {
        public Color BackgroundColor { get; set; } = Colors.Gray;
        public Color TextColor { get; set; } = Colors.Black;
        public Microsoft.Maui.Font Font { get; set; }
    }

    /// <summary>Where shown toasts and snackbars go; the host (the device) listens.</summary>
    public static class AlertLog
    {
        public static event Action<string>? Shown;

        internal static Task Show(string line)
        {
            Shown?.Invoke(line);
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public sealed class Toast
    {
        string text = string.Empty;
        ToastDuration duration;

        public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new() { text = message, duration = duration };

        public Task Show(CancellationToken token = default) => AlertLog.Show($"toast ({duration}): {text}");
    }

    public sealed class Snackbar
    {
        string text = string.Empty;
        SnackbarOptions? options;

        public static Snackbar Make(string message, Action? action = null, string actionButtonText = "OK",
            TimeSpan? duration = null, SnackbarOptions? visualOptions = null, object? anchor = null) =>
            new() { text = message, options = visualOptions };

        public Task Show(CancellationToken token = default) =>
            AlertLog.Show($"snackbar ({options?.BackgroundColor?.ToHex() ?? "default"}): {text}");
    }
}
