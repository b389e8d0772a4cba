// Stand-in for Android (Mono.Android): only the types and members the app calls, doing what the
// platform does on a phone. Its data folder is the device's (see AndroidEnvironment).
namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400,
        SmallestScreenSize = 0x800, Density = 0x1000
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>Ends the app's process, as Android does.</summary>
        public static void KillProcess(int pid)
        {
            // The pid is ignored: this stub prints a line and exits the current process with code
            // 0, whereas Android's KillProcess signals the process with the given pid.
            Console.WriteLine("(process killed)");
            Environment.Exit(0);
        }
    }
}

namespace Android.Content
{
    public sealed class ContentResolver
    {
    }

    public class Context
    {
        public ContentResolver ContentResolver { get; } = new();
    }
}

namespace Android.Views
{
    public enum SoftInput { AdjustUnspecified = 0, AdjustResize = 0x10, AdjustPan = 0x20 }

    public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }

    public class View
    {
        public View(Content.Context context) => Context = context;

        public Content.Context Context { get; }

        public LayoutDirection LayoutDirection { get; set; }
    }

    public sealed class Window
    {
        internal Window(Content.Context context) => DecorView = new View(context);

        public SoftInput SoftInputMode { get; private set; }

        public View DecorView { get; }

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    /// <summary>Where the device keeps this app's data, and where platform notices are printed.</summary>
    public static class AndroidEnvironment
    {
        public static string DataDirectory { get; set; } = Path.GetFullPath(
            Environment.GetEnvironmentVariable("DEVICE_DATA_DIR") ?? "device-data");

        public static event Action<string>? Printed;

        public static void Print(string line)
        {
            if (Printed is null) Console.WriteLine(line);
            else Printed(line);
        }
    }

    public class Application : Content.Context
    {
        public static Content.Context Context { get; private set; } = new();

        protected Application() => Context = this;
    }

    public class Activity : Content.Context
    {
        public Views.Window Window { get; }

        public Activity() => Window = new Views.Window(this);
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>The device id is made once and kept in the device's data folder.</summary>
            public static string? GetString(Content.ContentResolver resolver, string name)
            {
                // Only android_id is served; every other name gives null here, while Android
                // returns whatever the secure settings hold for that name. The id is 8 random
                // bytes of a new Guid in lowercase hex, kept in a file under the data folder.
                if (name != AndroidId) return null;
                var file = Path.Combine(App.AndroidEnvironment.DataDirectory, "android_id");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(App.AndroidEnvironment.DataDirectory);
                    File.WriteAllText(file, Convert.ToHexString(Guid.NewGuid().ToByteArray(), 0, 8).ToLowerInvariant());
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }
}

namespace Android.App
{
    /// <summary>
    /// The dialog on screen: the page's alert waits until the user taps one of its buttons.
    /// </summary>
    public sealed class AlertDialog
    {
        public static AlertDialog? Current { get; private set; }

        public string? Title { get; private init; }
        public string? Message { get; private init; }
        public string? Accept { get; private init; }
        public string? Cancel { get; private init; }

        readonly TaskCompletionSource<bool> answer = new();

        public static Task<bool> Show(Microsoft.Maui.Controls.Page page, Microsoft.Maui.Controls.Internals.AlertArguments arguments)
        {
            var dialog = new AlertDialog { Title = arguments.Title, Message = arguments.Message, Accept = arguments.Accept, Cancel = arguments.Cancel };
            Current = dialog;
            return dialog.answer.Task;
        }

        /// <summary>Taps the button with this text; false when the dialog has no such button.</summary>
        public bool Answer(string button)
        {
            if (button != Accept && button != Cancel) return false;
            Current = null;
            answer.SetResult(button == Accept && Accept is not null);
            return true;
        }
    }
}
