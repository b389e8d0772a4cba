/*
 * Signs in as the customer and covers the home page, meter recharge, cleaning fees, meter
 * registration and the records list, each against its own server and data folder. A test script
 * first accepts the terms, then signs in, then picks a page from home or from the menu. Balances
 * are checked before and after each payment. A second run in the same data folder starts already
 * signed in, which lets the records test compare server pages with the list the phone keeps while
 * offline.
 */
using Xunit;

public class MeterTests
{
    /// <summary>
    /// The opening tap 1 accepts the terms, and the tap 3 signs in, so every script that follows
    /// starts on the home page.
    /// </summary>
    const string Customer = "tap 1\ntype 1 customer@example.com\ntype 2 Customer1!\ntap 3\n";

    [Fact]
    public void HomeShowsRatesBalanceAndTheServerImagesInTurn()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        // The wait lets the carousel advance. Tap 2 opens the recharge page, back returns home,
        // and tap 3 opens the cleaning-fee page.
        var (screen, _) = phone.Run(Customer + "wait 10\ntap 2\nback\ntap 3\n", server.Address);

        var home = Phone.After(screen, "tap 3");
        // The two rates are printed on consecutive lines with the money image between them.
        Assert.Contains("39.5\nimage: money.png\n40\n", home);
        Assert.Contains("رصيدك الحالي\n150.00", home);
        // Server images are downloaded into files/DownloadedFiles under the phone's data folder,
        // so the carousel shows a local path.
        var image = Path.Combine(phone.DataDirectory, "files", "DownloadedFiles", "offer1.png");
        Assert.Contains("carousel, item 1 of 2:\n  image: " + image, home);
        Assert.True(File.Exists(image));
        Assert.Contains("carousel, item 2 of 2:", Phone.After(screen, "wait 10"));
        Assert.Contains("== شحن عداد كهرباء ==", Phone.After(screen, "tap 2"));
        Assert.Contains("== دفع رسوم نظافة ==", Phone.Last(screen));
    }

    [Fact]
    public void RechargeIsConfirmedChargedAndRecorded()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        var (screen, _) = phone.Run(Customer + "tap 2\ntype 1 58100000009\ntype 2 10\ntap 3\ntap 1\ntap 2\n"
            + "type 1 58100000001\ntap 3\ntap 1\nback\nmenu\ngo 6\n", server.Address);

        // The recharge for the unknown meter is refused only at the confirm tap (the second tap
        // 1), with a red snackbar.
        Assert.Contains("* snackbar (#FF0000): رقم العداد غير موجود", Phone.After(screen, "tap 1", 2));
        // The balance still reads 150.00 afterwards, so the refused recharge took nothing.
        Assert.Contains("150.00", Phone.After(screen, "tap 2", 2));
        var receipt = Phone.After(screen, "tap 1", 3);
        Assert.Contains("== بطاقة الشحن ==", receipt);
        // The charge code is five groups of four digits joined by hyphens.
        Assert.Matches(@"كود الشحن\n[0-9]{4}(-[0-9]{4}){4}\n", receipt);
        Assert.Contains("المبلغ الاجمالي المدفوع\n10\n", receipt);
        // The remaining balance is 150 − 10 = 140, and the home page shows the same 140 after
        // back.
        Assert.Contains("الرصيد المتبقي\n140", receipt);
        Assert.Contains("رصيدك الحالي\n140", Phone.After(screen, "back"));
        var records = Phone.Last(screen);
        // The new recharge heads the records list as item 1, with receipt number 5001.
        Assert.Contains("[1] list, 10 items:\n  item 1:\n    image: meter.png\n    شحن عداد\n    رقم الايصال\n    5001\n", records);
    }

    [Fact]
    public void CleaningFeeMonthIsPaidAndLeavesTheList()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        // Tap 3 opens the cleaning-fee page, and each tap 2 searches for the typed meter. The
        // first search uses an unknown meter, the second finds the months of 0105100000001, and
        // the later taps pay.
        var (screen, _) = phone.Run(Customer + "tap 3\ntype 1 58100000009\ntap 2\ntype 1 0105100000001\ntap 2\ntap 3\ntap 2\ntap 3\nmenu\ngo 6\n", server.Address);

        Assert.Contains("* toast (Long): رقم العداد غير موجود", Phone.After(screen, "tap 2", 1));
        var months = Phone.After(screen, "tap 2", 2);
        Assert.Contains("تشرين الثاني\n    4.0\n", months);
        Assert.Contains("كانون الأول\n    400.0\n", months);
        // Tap 3 is counted from sign-in: the third one is refused with a snackbar because the
        // balance does not cover the payment.
        Assert.Contains("* snackbar (#FF0000): رصيدك غير كاف", Phone.After(screen, "tap 3", 3));
        var paid = Phone.After(screen, "tap 2", 3);
        Assert.Contains("[1] list, 1 items:", paid);
        Assert.DoesNotContain("تشرين الثاني", paid);
        // After the third tap 2 only one month is left, the 4.0 month is gone, and 146 = 150 − 4
        // shows.
        Assert.Contains("146", paid);
        Assert.Contains("== الصفحة الرئيسية ==", Phone.After(screen, "tap 3", 4));
        Assert.Contains("item 1:\n    image: clean.png\n    دفع رسوم نظافة\n    رقم الايصال\n    5001\n", Phone.Last(screen));
    }

    [Fact]
    public void MeterIsRegisteredForTheSignedInUser()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        // Menu item 3 registers a meter. The short number gets a dialog, the unknown one a toast,
        // and the known one returns home after the wait.
        var (screen, _) = phone.Run(Customer + "menu\ngo 3\ntype 1 123\ntap 2\nanswer OK\ntype 1 58100000009\ntap 2\ntype 1 58100000001\ntap 2\nwait 3\n", server.Address);

        Assert.Contains("[dialog] Error: Wrong ID Card", Phone.After(screen, "tap 2", 1));
        Assert.Contains("* toast (Long): Null Card", Phone.After(screen, "tap 2", 2));
        Assert.Contains("== الصفحة الرئيسية ==", Phone.Last(screen));
        Assert.Contains("\"MeterId\":\"\\u002258100000001\\u0022\"", File.ReadAllText(Path.Combine(phone.DataDirectory, "preferences.json")));
    }

    [Fact]
    public void RecordsComePageByPageAndFromThePhoneWhenOffline()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        var (screen, _) = phone.Run(Customer + "menu\ngo 6\nmore 1\n", server.Address);

        var first = Phone.After(screen, "go 6");
        // The first page holds 10 records, and "more 1" loads one more, the transfer with receipt
        // 4001.
        Assert.Contains("[1] list, 10 items:", first);
        Assert.Contains("image: clean.png\n    دفع رسوم نظافة", first);
        Assert.Contains("image: payment2.png\n    تعبئة رصيد", first);
        var more = Phone.Last(screen);
        Assert.Contains("[1] list, 11 items:", more);
        Assert.Contains("تحويل رصيد من \n    رقم الايصال\n    4001\n", more);

        phone.Run("tap 2\ntype 1 58100000001\ntype 2 5\ntap 3\ntap 1\n", server.Address);
        // With the network off, the records come from the phone, which holds only the recharge
        // made just before, so no server record such as 4011 appears.
        var (offline, _) = phone.Run("net off\nmenu\ngo 6\n", server.Address);
        var local = Phone.Last(offline);
        Assert.Contains("[1] list, 1 items:", local);
        Assert.DoesNotContain("4011", local);
    }
}
