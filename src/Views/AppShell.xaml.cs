/*
 * Sets up the app's Shell. It binds an AccountViewModel, registers page types under route keys
 * from StringTable.aka, and intercepts back navigation. Pops from any location other than three
 * excluded keys are cancelled. If the location contains the home route key, the user is asked to
 * confirm and the process is ended on confirmation. Otherwise the shell is sent to the home route.
 * Two handlers open external targets through Launcher.
 */
namespace App.Views;

public sealed partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        // Subscribing here routes every navigation, including pops, through AppShell_Navigating.
        Navigating += AppShell_Navigating;
        BindingContext = new AccountViewModel();
        Routing.RegisterRoute(StringTable.aka(1793869109), typeof(ResetPasswordView));
        Routing.RegisterRoute(StringTable.aka(1793869149), typeof(LoginPage));
        Routing.RegisterRoute(StringTable.aka(1793869133), typeof(ActivationPage));
        Routing.RegisterRoute(StringTable.aka(1793869178), typeof(ExpirePage));
        Routing.RegisterRoute(StringTable.aka(1793869163), typeof(SignUpView));
        Routing.RegisterRoute(StringTable.aka(1793869262), typeof(HomePage));
        Routing.RegisterRoute(StringTable.aka(1793868948), typeof(ChargeCardPage));
        Routing.RegisterRoute(StringTable.aka(1793868933), typeof(RecordsView));
        Routing.RegisterRoute(StringTable.aka(1793868983), typeof(PosPage));
        Routing.RegisterRoute(StringTable.aka(1793868966), typeof(ContactsPage));
        Routing.RegisterRoute(StringTable.aka(1793869009), typeof(ChargeConfirmPopup));
        Routing.RegisterRoute(StringTable.aka(1793869050), typeof(PopupConfirmPayPage));
        Routing.RegisterRoute(StringTable.aka(1793868829), typeof(TransferConfirmPage));
        Routing.RegisterRoute(StringTable.aka(1793868861), typeof(ChargePage));
        Routing.RegisterRoute(StringTable.aka(1793868846), typeof(SetMeterPage));
        Routing.RegisterRoute(StringTable.aka(1793868891), typeof(PayCleanView));
        Routing.RegisterRoute(StringTable.aka(1793868870), typeof(ForgotPasswordPage));
        Routing.RegisterRoute(StringTable.aka(1793868911), typeof(TermsPage));
        // SetMeterPage, ActivationPage, HomePage, ExpirePage and ChargePage each get a second
        // route key, so either key opens the same page type.
        Routing.RegisterRoute(StringTable.aka(1793869727), typeof(SetMeterPage));
        Routing.RegisterRoute(StringTable.aka(1793869707), typeof(UpdateProfilePage));
        Routing.RegisterRoute(StringTable.aka(1793869236), typeof(ActivationPage));
        Routing.RegisterRoute(StringTable.aka(1793869309), typeof(HomePage));
        Routing.RegisterRoute(StringTable.aka(1793870772), typeof(ExpirePage));
        Routing.RegisterRoute(StringTable.aka(1793872948), typeof(ChargePage));
    }

    /// <summary>
    /// Declared async void because it is an event handler, so exceptions thrown after an await are
    /// not returned to the shell.
    /// </summary>
    async void AppShell_Navigating(object? sender, ShellNavigatingEventArgs e)
    {
        var current = e.Current;

        // منع العودة بعد تسجيل الدخول
        if (e.Source == ShellNavigationSource.Pop)
        {
            bool isNotExcludedA = current.Location.OriginalString != StringTable.aka(1793868395);
            bool isNotExcludedB = current.Location.OriginalString != StringTable.aka(1793869236);
            bool isNotExcludedC = current.Location.OriginalString != StringTable.aka(1793869219);

            if (isNotExcludedA && isNotExcludedB && isNotExcludedC)
            {
                // إلغاء أي عملية على الصفحات الحالية
                e.Cancel();
                if (current.Location.OriginalString.Contains(StringTable.aka(1793869262)))
                {
                    // إذا أراد المستخدم العودة، اطلب تسجيل الخروج
                    var confirmed = await ConfirmSignOutAsync();
                    if (confirmed)
                    {
                        CloseApp();
                    }
                    else
                    {
                        // إذا ألغى المستخدم الخروج، ابقَ في الصفحة الحالية
                        e.Cancel();
                    }
                }
                else
                {
                    var homePageLocation = StringTable.aka(1793869309);
                    await Current.GoToAsync(homePageLocation);
                }
            }
        }
    }
    async Task<bool> ConfirmSignOutAsync()
    {
        // With both accept and cancel labels given, DisplayAlert returns true only when the accept
        // button is pressed.
        bool confirmed = await Application.Current.MainPage.DisplayAlert(StringTable.aka(1793868301), StringTable.aka(1793868346), StringTable.aka(1793868355), StringTable.aka(1793868400));
        return confirmed;
    }

    /// <summary>
    /// Ends the app by killing its own process, found by its process id, through an
    /// Android-specific API.
    /// </summary>
    void CloseApp() => Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

    private void OpenLink_Clicked(object? sender, EventArgs e)
    {
        try
        {
            // new Uri throws on a malformed string, and the catch below logs that message with a
            // prefix.
            Launcher.OpenAsync(new Uri(StringTable.aka(1793869747)));
            }
        catch (System.Exception ex)
        {
            System.Console.WriteLine(StringTable.aka(1793869773) + ex.Message);
        }
    }
     async void OpenIntroVideo_Tapped(object? sender, EventArgs e)
    {
            // Uses the string overload of Launcher.OpenAsync. There is no try here, so a failure
            // escapes this async void handler.
            await Launcher.OpenAsync(StringTable.aka(1793869294));
    }

}
