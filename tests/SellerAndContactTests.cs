/*
 * Signs in as the seller and covers balance transfers, the shop list and the contact links, each
 * against a fresh server. A transfer goes through three steps: the account is verified with tap 5,
 * a confirmation shows the amounts, and a tap confirms the transfer, which is then recorded. Shops
 * are filtered with a village picker whose options grow as more shops load. Contact items hand
 * their links to the launcher.
 */
using Xunit;

public class SellerAndContactTests
{
    /// <summary>
    /// Accepts the terms, then signs in with the seller account, which is the one that gets the
    /// transfer menu item.
    /// </summary>
    const string Seller = "tap 1\ntype 1 seller@example.com\ntype 2 Seller1!\ntap 3\n";

    [Fact]
    public void TransferIsVerifiedConfirmedAndRecorded()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        // Menu item 8 opens the transfer page. Tap 5 verifies, tap 4 comes before a new account is
        // typed, and the last tap 1 confirms before the records are opened.
        var (screen, _) = phone.Run(Seller + "menu\ngo 8\ntype 1 1001\ntype 2 100\ntap 5\ntap 4\ntype 1 abc\ntap 5\n"
            + "type 1 9999\ntap 5\ntype 1 1001\ntap 5\ntap 1\nmenu\ngo 6\n", server.Address);

        // The first verification shows no toast or other notice line at all.
        Assert.DoesNotContain("*", Phone.After(screen, "tap 5", 1));
        Assert.Contains("[5] button 'تحقق'\n", Phone.After(screen, "tap 5", 2));
        Assert.Contains("* toast (Long): الحساب غير موجود", Phone.After(screen, "tap 5", 3));
        var confirm = Phone.After(screen, "tap 5", 4);
        // The confirmation lists the account, its owner's name, the dollar amount, the tax and the
        // net, where 2.425 = 2.5 − 0.075.
        Assert.Contains("1001\nسامي خليل\nالمبلغ بالدولار\n2.5\nالضريبة\n0.075\nالصافي\n2.425\n", confirm);
        var done = Phone.After(screen, "tap 1", 2);
        Assert.Contains("== الصفحة الرئيسية ==", done);
        Assert.Contains("* toast (Long): تمت عملية التحويل بنجاح", done);
        // The confirmed transfer heads the records as an outgoing transfer.
        Assert.Contains("item 1:\n    image: transfer_in_white.png\n    تحويل رصيد إلى \n", Phone.Last(screen));
        Assert.Contains("497.5", Phone.Last(screen));
    }

    [Fact]
    public void TransferOverTheBalanceOrWithoutARateStops()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        var (screen, _) = phone.Run(Seller + "menu\ngo 8\ntype 1 1001\ntype 2 600\ntap 3\ntap 5\ntype 2 60\ntap 5\n", server.Address);

        // A single tap 5 gives both the over-50-dollar warning and the insufficient-balance
        // refusal. Typing 60 afterwards reaches the confirmation.
        var over = Phone.After(screen, "tap 5", 1);
        Assert.Contains("* toast (Long): انتبه: المبلغ أكبر من 50 دولار", over);
        Assert.Contains("* toast (Long): رصيدك غير كاف لإتمام العملية", over);
        Assert.Contains("== تأكيد عملية التحويل ==", Phone.After(screen, "tap 5", 2));

        // The rates address is pointed at a path the server does not serve, so no exchange rate is
        // available and verification stops with a toast.
        var (noRate, _) = phone.Run("menu\ngo 8\ntap 4\ntype 1 1001\ntype 2 100\ntap 5\n", server.Address, ratesAddress: server.Address + "none");
        Assert.Contains("* toast (Long): لا يتوفر سعر صرف الليرة التركية حاليا", Phone.Last(noRate));
    }

    [Fact]
    public void ShopsAreFilteredByVillageAndOpenWhatsApp()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        var (screen, _) = phone.Run(Seller + "menu\ngo 7\npick 1 1793873543\nmore 2\npick 1 1793873580\ntap 3\n", server.Address);

        // The picker starts with two villages, and the list shows 10 shops before any filter.
        Assert.Contains("[1] picker 'اختر القرية': 1793873564 | 1793873543;", Phone.After(screen, "go 7"));
        Assert.Contains("[2] list, 10 items:", Phone.After(screen, "go 7"));
        Assert.Contains("[2] list, 8 items:", Phone.After(screen, "pick 1 1793873543"));
        // After "more 2" the picker gains a third village, and the current selection and its 8
        // shops are kept.
        Assert.Contains("1793873580; selected: 1793873543\n[2] list, 8 items:", Phone.After(screen, "more 2"));
        var filtered = Phone.Last(screen);
        Assert.Contains("[2] list, 2 items:", filtered);
        // Tap 3 on a filtered shop opens its WhatsApp link in the launcher.
        Assert.Contains("* launcher opens https://wa.me/0712000011", filtered);
    }

    [Fact]
    public void ContactsOpenTheirLinks()
    {
        using var server = new ApiServer();
        using var phone = new Phone();
        var (screen, _) = phone.Run(Seller + "menu\ngo 9\ntap 3\ntap 4\ntap 5\n", server.Address);

        Assert.Contains("[1] list, 2 items:", Phone.After(screen, "go 9"));
        // Tap 3 is counted from sign-in, so the second one is the phone contact, which opens a
        // Tel: link.
        Assert.Contains("* launcher opens Tel:0712999002", Phone.After(screen, "tap 3", 2));
        Assert.Contains("* launcher opens https://company.example", Phone.After(screen, "tap 4"));
        Assert.Contains("* launcher opens https://www.facebook.com/example.company", Phone.Last(screen));
    }
}
