/*
 * Runs the app with no server address to cover the first-start terms, the stored version check,
 * connectivity notices and leaving from the login page. The runs in a test share one data folder,
 * so a later run sees what the first one stored.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsTermsThenLoginAndLaterStartsSkipThem()
    {
        using var phone = new Phone();
        // On a first start the terms view comes before login, and tap 1 accepts the terms.
        var (first, _) = phone.Run("tap 1\n");
        Assert.Contains("== TermsView ==", first);
        Assert.Contains("سياسة استخدام", first);
        Assert.Contains("صفحة تسجيل الدخول", Phone.Last(first));

        var (second, _) = phone.Run("");
        Assert.DoesNotContain("TermsView", second);
        Assert.Contains("صفحة تسجيل الدخول", second);
    }

    [Fact]
    public void AnotherStoredVersionClearsTheStoredData()
    {
        using var phone = new Phone();
        phone.Run("tap 1\n");
        var preferences = Path.Combine(phone.DataDirectory, "preferences.json");
        // The stored value 1793868541 is replaced with 0 in the preferences, and on the next start
        // the terms show again, as on a first start.
        File.WriteAllText(preferences, File.ReadAllText(preferences).Replace("1793868541", "0"));

        var (screen, _) = phone.Run("");
        Assert.Contains("== TermsView ==", screen);
    }

    [Fact]
    public void ConnectivityNoticesSayWhatHappened()
    {
        using var phone = new Phone();
        var (screen, _) = phone.Run("tap 1\nnet off\nnet on\n");
        // This slices the transcript between the two commands to get the notice printed when the
        // network drops.
        var offline = screen[screen.IndexOf("> net off", StringComparison.Ordinal)..screen.IndexOf("> net on", StringComparison.Ordinal)];
        Assert.Contains("لقد فقدت الاتصال", offline);
        Assert.Contains("تمت استعادة الاتصال", Phone.Last(screen));
    }

    [Fact]
    public void BackOnTheLoginPageEndsTheProcess()
    {
        using var phone = new Phone();
        // Back on the login page ends the process, so the menu command is never echoed and the
        // exit code is 0.
        var (screen, exitCode) = phone.Run("tap 1\nback\nmenu\n");
        Assert.Contains("(process killed)", screen);
        Assert.DoesNotContain("> menu", screen);
        Assert.Equal(0, exitCode);
    }
}
