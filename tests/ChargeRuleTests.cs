/*
 * Runs the device app through the charge page against a fresh server. Refusals come in a fixed
 * order: first the meter number, then the amount, then the balance. A charge request the app
 * cannot deliver still lets the process exit with 0.
 */
using Xunit;

public class ChargeRuleTests
{
    [Fact]
    public void MeterNumberAndAmountAreCheckedBeforeTheBalance()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        var (screen, _) = phone.Run("tap 1\ntype 1 customer@example.com\ntype 2 Customer1!\ntap 3\ntap 2\n"
            + "tap 3\n"
            + "type 1 1234567890\ntype 2 5\ntap 3\nanswer OK\n"
            + "type 1 7777000000001\ntype 2 abc\ntap 3\nanswer OK\n"
            + "type 2 200\ntap 3\n"
            + "type 2 ١٢٫٥\ntap 3\n", server.Address);

        // After counts every "tap 3", the sign-in tap included, so the second one is the tap on
        // the still-empty form, which raises no dialog.
        Assert.DoesNotContain("[dialog]", Phone.After(screen, "tap 3", 2));
        Assert.Contains("[dialog] Error: Wrong ID Card", Phone.After(screen, "tap 3", 3));
        Assert.Contains("[dialog] Error: Invalid Amount", Phone.After(screen, "tap 3", 4));
        Assert.Contains("* toast (Long): Insufficient Balance", Phone.After(screen, "tap 3", 5));
        var confirm = Phone.Last(screen);
        Assert.Contains("== تأكيد عملية الشحن ==", confirm);
        // The last amount is written in Arabic-Indic digits with the Arabic decimal separator, and
        // it reaches the confirmation as 12.5.
        Assert.Contains("12.5", confirm);

        // This reuses the signed-in data folder and points the app at port 1, where nothing
        // listens, so the charge request fails at the connection.
        var (unreached, exitCode) = phone.Run("net on\ntap 2\ntype 1 58100000001\ntype 2 5\ntap 3\n", "http://127.0.0.1:1/", networkOff: true);
        Assert.Contains("* toast (Long): 1793870077", Phone.Last(unreached));
        Assert.Equal(0, exitCode);
    }
}
