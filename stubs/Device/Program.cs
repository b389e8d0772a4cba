// The device stand-in: does what Android does to start the app (MainApplication, then
// MainActivity), then shows the screen as text after every command read from standard input.
using Android.App;
using Android.Runtime;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Platform;

var loop = new MainLoop();
SynchronizationContext.SetSynchronizationContext(loop);
DispatcherProvider.SetCurrent(loop);
var notices = new List<string>();
AlertLog.Shown += line => { lock (notices) notices.Add(line); };
AndroidEnvironment.Printed += line => { lock (notices) notices.Add(line); };
loop.Crashed = e => { Console.WriteLine("app crashed: " + e); Environment.Exit(1); };

var quiet = TimeSpan.FromMilliseconds(int.TryParse(Environment.GetEnvironmentVariable("DEVICE_QUIET_MS"), out var ms) ? ms : 400);
var limit = TimeSpan.FromSeconds(20);

// Network access starts as Internet unless DEVICE_NETWORK is exactly off, and later changes only
// through the net command; the host's real connection is never consulted.
if (Environment.GetEnvironmentVariable("DEVICE_NETWORK") == "off")
    PlatformServices.Connectivity.SetNetworkAccess(NetworkAccess.None);
var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
loop.Post(_ => application.OnCreate(), null);
loop.RunUntilIdle(quiet, limit);
var activity = new MainActivity();
loop.Post(_ => activity.Create(), null);
Screen? screen = null;
screen = new Screen(activity);
Settle();
screen.Print(TakeNotices());

string? line;
while ((line = Console.ReadLine()) is not null)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith('#')) continue;
    Console.WriteLine("> " + line);
    var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    string Rest(int from) => string.Join(' ', line.Split(' ', from + 1, StringSplitOptions.RemoveEmptyEntries).Skip(from));
    string? error = null;
    var showMenu = false;
    try
    {
        switch (words[0])
        {
            case "quit":
                return;
            case "wait":
                loop.RunFor(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
                break;
            case "net":
                PlatformServices.Connectivity.SetNetworkAccess(words[1] == "off" ? NetworkAccess.None : NetworkAccess.Internet);
                break;
            case "menu":
                showMenu = true;
                break;
            case "answer":
                if (AlertDialog.Current?.Answer(Rest(1)) != true) error = "no such button on the dialog";
                break;
            default:
                error = screen.Run(words[0], words.Length > 1 ? int.Parse(words[1]) : 0, words.Length > 2 ? words[2] : "");
                break;
        }
    }
    catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
    {
        error = "usage: type N text | tap N | pick N item | select N k | more N | menu | go N | back | answer TEXT | net off|on | wait S | quit";
    }
    if (error is not null) Console.WriteLine("! " + error);
    Settle();
    if (showMenu) screen.PrintMenu(); else screen.Print(TakeNotices());
}

void Settle()
{
    do loop.RunUntilIdle(quiet, limit);
    while (screen?.Realize() == true);
}

List<string> TakeNotices()
{
    lock (notices)
    {
        var taken = notices.ToList();
        notices.Clear();
        return taken;
    }
}
