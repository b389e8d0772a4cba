// Stand-in for MAUI Essentials' Android implementations: the platform layer installs these as the
// defaults of MAUI's own interfaces. Preferences and secure storage persist in the data folder.
using System.Reflection;
using System.Text.Json;
using Android.App;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Microsoft.Maui.Platform
{
    public static class PlatformServices
    {
        public static DeviceConnectivity Connectivity { get; } = new();

        /// <summary>Sets the Essentials defaults, whose setters MAUI keeps internal.</summary>
        public static void Install()
        {
            Set(typeof(Preferences), "SetDefault", new FilePreferences());
            Set(typeof(SecureStorage), "SetDefault", new FileSecureStorage());
            Set(typeof(Networking.Connectivity), "SetCurrent", Connectivity);
            Set(typeof(FileSystem), "SetCurrent", new DeviceFileSystem());
            Set(typeof(Launcher), "SetDefault", new PrintingLauncher());
            Set(typeof(AppInfo), "SetCurrent", new PackageAppInfo());
            Controls.DependencyService.Register<Controls.Internals.IFontNamedSizeService, NamedFontSizes>();
        }

        static void Set(Type type, string method, object implementation) =>
            type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
                .Invoke(null, [implementation]);
    }

    /// <summary>Android's sizes of the named font sizes.</summary>
    sealed class NamedFontSizes : Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(Controls.NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            Controls.NamedSize.Micro => 10, Controls.NamedSize.Small => 14, Controls.NamedSize.Medium => 17,
            Controls.NamedSize.Large => 22, Controls.NamedSize.Title => 24, Controls.NamedSize.Header => 14,
            Controls.NamedSize.Subtitle => 16, Controls.NamedSize.Caption => 12, _ => 14
        };
    }

    /// <summary>A JSON file of string values in the data folder.</summary>
    class JsonStore(string name)
    {
        readonly object gate = new();
        string FilePath => Path.Combine(AndroidEnvironment.DataDirectory, name);

        public Dictionary<string, string> Load()
        {
            lock (gate)
                return File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new()
                    : new();
        }

        public void Change(Action<Dictionary<string, string>> change)
        {
            lock (gate)
            {
                var values = Load();
                change(values);
                Directory.CreateDirectory(AndroidEnvironment.DataDirectory);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }
    }

    sealed class FilePreferences : IPreferences
    {
        readonly JsonStore store = new("preferences.json");

        static string Key(string key, string? sharedName) => string.IsNullOrEmpty(sharedName) ? key : sharedName + "/" + key;

        public bool ContainsKey(string key, string? sharedName = null) => store.Load().ContainsKey(Key(key, sharedName));

        public void Remove(string key, string? sharedName = null) => store.Change(v => v.Remove(Key(key, sharedName)));

        public void Clear(string? sharedName = null) => store.Change(v =>
        {
            foreach (var k in v.Keys.Where(k => string.IsNullOrEmpty(sharedName) ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
                v.Remove(k);
        });

        /// <summary>
        /// Any type is stored as its JSON text here, whereas MAUI's preferences accept only a fixed
        /// set of simple types and throw NotSupportedException for others.
        /// </summary>
        public void Set<T>(string key, T value, string? sharedName = null) =>
            store.Change(v => v[Key(key, sharedName)] = JsonSerializer.Serialize(value));

        public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
            store.Load().TryGetValue(Key(key, sharedName), out var json) ? JsonSerializer.Deserialize<T>(json)! : defaultValue;
    }

    sealed class FileSecureStorage : ISecureStorage
    {
        /// <summary>
        /// Values are kept as plain JSON text in the data folder, whereas MAUI's Android secure
        /// storage encrypts them with a key from the Android keystore.
        /// </summary>
        readonly JsonStore store = new("secure-storage.json");

        public Task<string?> GetAsync(string key) => Task.FromResult(store.Load().GetValueOrDefault(key));

        public Task SetAsync(string key, string value)
        {
            store.Change(v => v[key] = value);
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            var removed = false;
            store.Change(v => removed = v.Remove(key));
            return removed;
        }

        public void RemoveAll() => store.Change(v => v.Clear());
    }

    /// <summary>Internet until the device is told otherwise.</summary>
    public sealed class DeviceConnectivity : IConnectivity
    {
        public NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;

        /// <summary>
        /// One WiFi profile while access is Internet and none otherwise; the host's real
        /// connections are never read.
        /// </summary>
        public IEnumerable<ConnectionProfile> ConnectionProfiles =>
            NetworkAccess == NetworkAccess.Internet ? [ConnectionProfile.WiFi] : [];

        public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

        public void SetNetworkAccess(NetworkAccess access)
        {
            if (access == NetworkAccess) return;
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
        }
    }

    sealed class DeviceFileSystem : IFileSystem
    {
        public string CacheDirectory => Path.Combine(AndroidEnvironment.DataDirectory, "cache");

        public string AppDataDirectory => Path.Combine(AndroidEnvironment.DataDirectory, "files");

        public Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename) =>
            Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    /// <summary>Prints what it would open.</summary>
    sealed class PrintingLauncher : ILauncher
    {
        /// <summary>
        /// Always true here, where Android asks whether an installed app can handle the address;
        /// opening only prints a line.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri)
        {
            AndroidEnvironment.Print("launcher opens " + uri.OriginalString);
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(OpenFileRequest request) => OpenAsync(new Uri(request.File.FullPath));

        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    /// <summary>The package's name and version are those of the app's assembly.</summary>
    sealed class PackageAppInfo : IAppInfo
    {
        static Assembly App => MauiApplication.Current.GetType().Assembly;

        public string PackageName => App.GetName().Name ?? string.Empty;
        public string Name => PackageName;
        public string VersionString => Version.ToString(3);
        public Version Version => App.GetName().Version ?? new Version(1, 0, 0);
        public string BuildString => Version.Build.ToString();
        /// <summary>
        /// Does nothing here, while MAUI opens the app's settings screen; the theme and layout
        /// direction below are fixed rather than read from the system.
        /// </summary>
        public void ShowSettingsUI() { }
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.RightToLeft;
    }
}
