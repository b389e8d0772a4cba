using System.Diagnostics;

/// <summary>
/// Runs the device stand-in on a script of commands, with a data folder of its own.
/// </summary>
sealed class Phone : IDisposable
{
    public string DataDirectory { get; } = Directory.CreateTempSubdirectory("device-").FullName;

    public static string Built(string project, string dll)
    {
        var output = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory));
        var root = output;
        while (!File.Exists(Path.Combine(root.FullName, "App.slnx"))) root = root.Parent!;
        var configuration = output.Parent!.Name;
        return Path.Combine(root.FullName, "stubs", project, "bin", configuration, "net10.0", dll);
    }

    /// <summary>
    /// Starts the app, types the commands, then what <paramref name="then"/> gives once it returns
    /// (it may wait for the server), and returns the transcript and exit code.
    /// </summary>
    public (string Screen, int ExitCode) Run(string commands, string? apiBaseAddress = null, bool networkOff = false, Func<string>? then = null, string? ratesAddress = null)
    {
        var start = new ProcessStartInfo("dotnet", Built("Device", "Device.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        start.Environment["DEVICE_DATA_DIR"] = DataDirectory;
        if (networkOff) start.Environment["DEVICE_NETWORK"] = "off";
        if (apiBaseAddress is not null)
        {
            start.Environment["APP_API_BASE_ADDRESS"] = apiBaseAddress;
            start.Environment["APP_RATES_ADDRESS"] = ratesAddress ?? apiBaseAddress + "api/getRates?id=5";
        }
        using var process = Process.Start(start)!;
        var output = process.StandardOutput.ReadToEndAsync();
        process.StandardInput.Write(commands.Replace("\r", ""));
        process.StandardInput.Flush();
        if (then is not null) process.StandardInput.Write(then().Replace("\r", ""));
        process.StandardInput.Close();
        if (!process.WaitForExit(120_000)) process.Kill(true);
        return (output.Result + process.StandardError.ReadToEnd(), process.ExitCode);
    }

    /// <summary>The screen printed after the last command.</summary>
    public static string Last(string transcript) => transcript[(transcript.LastIndexOf("\n> ", StringComparison.Ordinal) + 1)..];

    /// <summary>The screens printed after the nth time the command was typed.</summary>
    public static string After(string transcript, string command, int nth = 1)
    {
        var at = -1;
        for (var i = 0; i < nth; i++) at = transcript.IndexOf("> " + command + "\n", at + 1, StringComparison.Ordinal);
        var end = transcript.IndexOf("\n> ", at + 1, StringComparison.Ordinal);
        return transcript[at..(end < 0 ? transcript.Length : end)];
    }

    public void Dispose() => Directory.Delete(DataDirectory, true);
}

/// <summary>
/// The API server stand-in on a free port of this machine, for as long as the test holds it.
/// </summary>
sealed class ApiServer : IDisposable
{
    readonly System.Diagnostics.Process process;
    readonly List<string> console = [];

    public string Address { get; }

    public ApiServer(string options = "")
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Address = $"http://127.0.0.1:{port}/";
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", $"{Phone.Built("Server", "Server.dll")} --urls {Address.TrimEnd('/')} {options}")
        {
            RedirectStandardOutput = true,
            WorkingDirectory = Path.GetDirectoryName(Phone.Built("Server", "Server.dll")),
        };
        process = System.Diagnostics.Process.Start(start)!;
        process.OutputDataReceived += (_, line) => { lock (console) if (line.Data is not null) console.Add(line.Data); };
        process.BeginOutputReadLine();
        using var client = new HttpClient();
        for (var i = 0; i < 100; i++)
        {
            try
            {
                client.GetAsync(Address + "api/getRates").Result.EnsureSuccessStatusCode();
                return;
            }
            catch (AggregateException)
            {
                Thread.Sleep(100);
            }
        }
        throw new InvalidOperationException("the server did not start");
    }

    /// <summary>Waits for the server to print a code it e-mails ("activation" or "reset") and returns the newest.</summary>
    public string Code(string email, string purpose)
    {
        var prefix = $"e-mail to {email}: {purpose} code ";
        for (var i = 0; i < 300; i++, Thread.Sleep(100))
        {
            lock (console)
            {
                var line = console.LastOrDefault(l => l.StartsWith(prefix, StringComparison.Ordinal));
                if (line is not null) return line[prefix.Length..];
            }
        }
        throw new TimeoutException("no " + purpose + " code for " + email);
    }

    public void Dispose()
    {
        process.Kill(true);
        process.Dispose();
    }
}
