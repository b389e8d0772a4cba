/*
 * Drives the app's account forms end to end: each test starts an ApiServer and a Phone, feeds the
 * phone a script of one command per line, and checks the screens it printed. A number in a command
 * is the position of an element in the last printed screen, counted again on every print, so a
 * script depends on the order in which the screen lists its elements. The then argument is a
 * function, so the codes it reads from the server can exist by the time it is called.
 */
using Xunit;

public class AccountFormTests
{
    /// <summary>
    /// Sent after each step that is expected to raise a dialog, before the script goes on.
    /// </summary>
    const string Alert = "answer فهمت\n";

    /// <summary>
    /// Fills the first two numbered entries of the sign-in form and taps its third element.
    /// </summary>
    static string SignIn(string email, string password) => $"type 1 {email}\ntype 2 {password}\ntap 3\n";

    [Fact]
    public void SignUpChecksItsFieldsThenCreatesAnAccountWaitingForActivation()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        // The village is typed at 6 and the list that then appears at 7 is selected; after the
        // selection the list is gone and the phone entry takes number 7, which the later type 7
        // lines rely on.
        var (screen, _) = phone.Run("tap 1\ntap 5\ntype 1 new.user@example.com\ntype 2 New pass\ntype 3 Ali\ntype 4 Hasan\n"
            + "type 6 1793873564\nselect 7 1\ntap 8\n" + Alert
            + "type 7 12345\ntap 8\n" + Alert
            + "type 7 0791234567\ntap 8\n" + Alert
            + "type 2 New1pass!\ntap 8\n", server.Address);

        Assert.Contains("[7] list, 1 items:", Phone.After(screen, "type 6 1793873564"));
        Assert.Contains("[6] entry 'اسم القرية': 1793873564\n[7] entry 'رقم الهاتف'", Phone.After(screen, "select 7 1"));
        // The first three taps on 8 are each refused by a different check, in the order the script
        // repairs the fields: no phone yet, then the five-digit phone 12345, then the password New
        // pass; the fourth tap succeeds.
        Assert.Contains("[dialog] لا يمكن المتابعة", Phone.After(screen, "tap 8", 1));
        Assert.Contains("[dialog] معلومات غير صحيحة: الرجاء التأكد من ادخال رقم هاتف صحيح", Phone.After(screen, "tap 8", 2));
        Assert.Contains("[dialog] معلومات غير صحيحة: الرجاء التأكد من ادخال كلمات المرور فقط.", Phone.After(screen, "tap 8", 3));
        var done = Phone.Last(screen);
        Assert.Contains("* toast (Short): تم تسجيل الحساب بنجاح", done);
        Assert.Contains("صفحة تسجيل الدخول", done);
        // The server stores a six-digit activation code at sign-up, so reading one for this
        // address shows the account was created.
        Assert.Matches("^[0-9]{6}$", server.Code("new.user@example.com", "activation"));
    }

    [Fact]
    public void InactiveAccountIsActivatedWithTheCodeSentAgain()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        // 12345 has five digits and is refused with a toast; 000000 lies below the range 100000 to
        // 999999 that the server draws codes from, so it never matches.
        var (screen, _) = phone.Run("tap 1\n" + SignIn("inactive@example.com", "Inactive1!") + "type 1 12345\ntap 2\ntap 3\n", server.Address,
            then: () => $"type 1 000000\ntap 2\ntype 1 {server.Code("inactive@example.com", "activation")}\ntap 2\n" + SignIn("inactive@example.com", "Inactive1!"));

        Assert.Contains("* toast (Long): الكود يجب أن يتألف من 6 خانات", Phone.After(screen, "tap 2", 1));
        var resent = Phone.After(screen, "tap 3", 2);
        Assert.Contains("* toast (Long): تم إرسال كود تفعيل جديد إلى ايميلك", resent);
        Assert.DoesNotContain("إعادة طلب كود التفعيل", resent);
        Assert.Contains("* toast (Short): كود التفعيل غير صحيح", Phone.After(screen, "tap 2", 2));
        Assert.Contains("صفحة تسجيل الدخول", Phone.After(screen, "tap 2", 3));
        Assert.Contains("== الصفحة الرئيسية ==", Phone.Last(screen));
    }

    [Fact]
    public void ForgottenPasswordIsReplacedWithTheEmailedCode()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        var (screen, _) = phone.Run("tap 1\ntap 4\ntap 3\ntap 4\ntype 1 nobody@example.com\ntap 2\ntype 1 customer@example.com\ntap 2\n", server.Address,
            then: () => "type 1 123\ntype 2 New pass\ntap 3\n" + Alert + "type 2 New1pass!\ntap 3\n"
                + $"type 1 {server.Code("customer@example.com", "reset")}\ntap 3\n" + SignIn("customer@example.com", "New1pass!"));

        Assert.Contains("صفحة تسجيل الدخول", Phone.After(screen, "tap 3", 1));
        Assert.Contains("* toast (Short): الحساب غير موجود", Phone.After(screen, "tap 2", 1));
        var reset = Phone.After(screen, "tap 2", 2);
        Assert.Contains("== ResetPasswordView ==", reset);
        Assert.Contains("customer@example.com", reset);
        Assert.Contains("[dialog] اعادة تعيين كلمة المرور", Phone.After(screen, "tap 3", 2));
        Assert.Contains("* toast (Long): الكود يجب أن يتألف من 6 خانات", Phone.After(screen, "tap 3", 3));
        Assert.Contains("صفحة تسجيل الدخول", Phone.After(screen, "tap 3", 4));
        Assert.Contains("== الصفحة الرئيسية ==", Phone.Last(screen));

        using var unreached = new Phone();
        // No ApiServer is started on port 1, so the request fails; the test expects a toast and an
        // exit code of 0 rather than a crash.
        var (failed, exitCode) = unreached.Run("tap 1\ntap 4\ntype 1 customer@example.com\ntap 2\n", "http://127.0.0.1:1/");
        Assert.Contains("* toast (Short): 1793870077", Phone.Last(failed));
        Assert.Equal(0, exitCode);
    }

    [Fact]
    public void ProfileUpdateIsSentForTheSessionEmailAndSignsInAgain()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        // go 5 picks the fifth numbered element of the menu screen, which opens the profile form
        // whose email entry is read-only.
        var (screen, _) = phone.Run("tap 1\n" + SignIn("customer@example.com", "Customer1!") + "menu\ngo 5\ntap 6\n" + Alert
            + "type 2 Sami\ntype 3 Kh\ntype 4 1793873543\nselect 5 1\ntype 5 12345\ntap 6\n" + Alert
            + "type 5 0799999999\ntap 6\n", server.Address);

        Assert.Contains("[1] entry 'ايميل': customer@example.com (read-only)", Phone.After(screen, "go 5"));
        Assert.Contains("[dialog] لا يمكن المتابعة", Phone.After(screen, "tap 6", 1));
        Assert.Contains("[dialog] معلومات غير صحيحة: الرجاء التأكد من ادخال رقم هاتف صحيح", Phone.After(screen, "tap 6", 2));
        var done = Phone.Last(screen);
        Assert.Contains("* toast (Short): تم انشاء الطلب بنجاح", done);
        Assert.Contains("صفحة تسجيل الدخول", done);

        // The same phone signs in again against the same server, which keeps accounts in memory,
        // so the names typed above show up after menu.
        var (again, _) = phone.Run(SignIn("customer@example.com", "Customer1!") + "menu\n", server.Address);
        Assert.Contains("Sami Kh", Phone.Last(again));
    }
}
