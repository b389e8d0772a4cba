/*
 * Covers signing in, which accounts see what, and how a saved sign-in behaves on later starts.
 * Several runs share one data folder, so a later Phone.Run starts with whatever the earlier run
 * left in preferences and secure storage. That lets the tests check offline starts, a second
 * device signing in, unreadable storage, expired tokens, sign-out and a refused app version. Each
 * server is started with its own options where a test needs short tokens or a minimum version.
 */
using Xunit;

public class SignInTests
{
    /// <summary>
    /// Accepts the terms and types only the e-mail, so each test supplies its own password.
    /// </summary>
    const string Customer = "tap 1\ntype 1 customer@example.com\n";

    static string SignIn(string email, string password) => $"tap 1\ntype 1 {email}\ntype 2 {password}\ntap 3\n";

    [Fact]
    public void CustomerSignsInAfterAWrongPasswordAndSeesTheAccountInTheMenu()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        var (screen, _) = phone.Run(Customer + "type 2 wrong\ntap 3\ntype 2 Customer1!\ntap 3\nmenu\n", server.Address);

        // The text before the first password is typed shows the sign-in button disabled.
        Assert.Contains("[3] button 'تسجيل الدخول' (disabled)", screen[..screen.IndexOf("> type 2", StringComparison.Ordinal)]);
        // This slices from the first sign-in tap up to the correct password: the wrong password
        // gets a short toast, and the button is enabled again.
        var refused = screen[screen.IndexOf("> tap 3", StringComparison.Ordinal)..screen.IndexOf("> type 2 Customer1!", StringComparison.Ordinal)];
        Assert.Contains("* toast (Short): كلمة المرور غير صحيحة", refused);
        Assert.Contains("[3] button 'تسجيل الدخول'\n", refused);
        Assert.Contains("== الصفحة الرئيسية ==", screen);
        Assert.Contains("* toast (Short): 1793872383", screen);
        var menu = Phone.Last(screen);
        Assert.Contains("customer@example.com", menu);
        Assert.Contains("سامي خليل", menu);
        Assert.Contains("1001", menu);
        // The customer's menu has no transfer item, while the seller's menu below does.
        Assert.DoesNotContain("تحويل رصيد", menu);
    }

    [Fact]
    public void SellerSeesTransferAndInactiveAccountGoesToActivation()
    {
        using var server = new ApiServer();
        using var seller = new Phone();
        Assert.Contains("تحويل رصيد", Phone.Last(seller.Run(SignIn("seller@example.com", "Seller1!") + "menu\n", server.Address).Screen));

        using var inactive = new Phone();
        // An account that is not yet active is sent to the activation page, which shows its
        // e-mail.
        var screen = Phone.Last(inactive.Run(SignIn("inactive@example.com", "Inactive1!"), server.Address).Screen);
        Assert.Contains("== تفعيل الحساب ==", screen);
        Assert.Contains("inactive@example.com", screen);
    }

    [Fact]
    public void SavedUserStartsAtHomeUnlessAnotherDeviceSignedIn()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        phone.Run(SignIn("customer@example.com", "Customer1!"), server.Address);
        // An empty script just starts the app. With a saved user it opens on home, and with the
        // network off it shows the offline text.
        Assert.Contains("== الصفحة الرئيسية ==", phone.Run("", server.Address).Screen);
        Assert.Contains("غير متصل", phone.Run("", server.Address, networkOff: true).Screen);

        using var other = new Phone();
        other.Run(SignIn("customer@example.com", "Customer1!"), server.Address);
        // Once a second phone signs in with the same account, the first phone's saved sign-in
        // sends it back to the login page.
        Assert.Contains("صفحة تسجيل الدخول", phone.Run("", server.Address).Screen);

        // The stored value is replaced with text that is not valid JSON. The start must fall back
        // to login and still exit with 0.
        File.WriteAllText(Path.Combine(phone.DataDirectory, "secure-storage.json"), "{\"1793871250\":\"{not json\"}");
        var (unreadable, exitCode) = phone.Run("", server.Address);
        Assert.Contains("صفحة تسجيل الدخول", unreadable);
        Assert.Equal(0, exitCode);
    }

    [Fact]
    public void ExpiredAccessTokenIsRefreshedOnStart()
    {
        // Tokens last one second here, and the 1.5-second sleep lets the access token expire
        // before the next start.
        using var server = new ApiServer("--token-seconds 1");
        using var phone = new Phone();
        phone.Run(SignIn("customer@example.com", "Customer1!"), server.Address);
        var storage = Path.Combine(phone.DataDirectory, "secure-storage.json");
        var before = File.ReadAllText(storage);
        Thread.Sleep(1500);

        Assert.Contains("== الصفحة الرئيسية ==", phone.Run("", server.Address).Screen);
        // The secure storage changes on that start, so the refreshed token was saved.
        Assert.NotEqual(before, File.ReadAllText(storage));
    }

    [Fact]
    public void SignOutClearsTheSavedUser()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        // Menu item 10 signs out, after which the stored data no longer holds the account's
        // e-mail.
        phone.Run(SignIn("customer@example.com", "Customer1!") + "menu\ntap 10\n", server.Address);
        Assert.DoesNotContain("customer@example.com", File.ReadAllText(Path.Combine(phone.DataDirectory, "secure-storage.json")));
        Assert.Contains("صفحة تسجيل الدخول", phone.Run("", server.Address).Screen);

        // This signs in again on the login page the app now opens on, visits menu item 2 and comes
        // back, then signs out. The wait lets the sign-out finish before input ends.
        var (screen, exitCode) = phone.Run("type 1 customer@example.com\ntype 2 Customer1!\ntap 3\nmenu\ngo 2\nback\nmenu\ntap 10\nwait 9\n", server.Address);
        Assert.Contains("صفحة تسجيل الدخول", Phone.Last(screen));
        Assert.Equal(0, exitCode);
    }

    [Fact]
    public void RefusedAppVersionStopsSignInAndEndsASavedUsersStartOnTheExpirePage()
    {
        using var server = new ApiServer("--signing-key refused-version-test-key-of-32-bytes");
        // Both servers share one signing key, so a sign-in made on the first is valid on the
        // second. The second server refuses app versions below 9.0.0.
        using var refusing = new ApiServer("--minimum-app-version 9.0.0 --signing-key refused-version-test-key-of-32-bytes");
        using var phone = new Phone();
        var refused = Phone.Last(phone.Run(SignIn("customer@example.com", "Customer1!"), refusing.Address).Screen);
        Assert.Contains("* toast (Short): يجب تحديث التطبيق", refused);
        Assert.Contains("صفحة تسجيل الدخول", refused);

        phone.Run(SignIn("customer@example.com", "Customer1!"), server.Address);
        // A saved user starting against the refusing server never reaches home and ends on the
        // expire page, whose tap opens the download link.
        var screen = phone.Run("tap 1\n", refusing.Address).Screen;
        Assert.DoesNotContain("== الصفحة الرئيسية ==", screen);
        Assert.Contains("== ExpirePage ==", Phone.Last(screen));
        Assert.Contains("launcher opens https://vendor.example/download", Phone.Last(screen));
    }
}
