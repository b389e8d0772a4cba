/*
 * Binds the signed-in user's details and role-driven menu flags for an account view, refilling
 * them from AppSession whenever NotificationHub raises AppDataUpdated. The constructor subscribes
 * to connectivity changes, balance messages and that event, then fills the values once. Sign-out
 * clears the saved token and the session, raises AppDataUpdated so listeners such as
 * CheckUserSession reset, and then navigates to login.
 */
using System;
using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

/// <summary>
/// Account page: user details, role-based menu visibility, sign-out and connectivity notices.
/// </summary>
public sealed partial class AccountViewModel : PageViewModel
{
    public AccountViewModel()
    {
        Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        WeakReferenceMessenger.Default.Register<TextChangedMessage>(this, OnTextChangedMessage);
        NotificationHub.Instance.AppDataUpdated += CheckUserSession;
        // These defaults are replaced at once by CheckUserSession below, which sets all three
        // flags from the session.
        ShowCustomerItems = false;
        ShowAdminItems = false;
        ShowSellerItems = true;
        CheckUserSession();
    }

    ~AccountViewModel()
    {
        // Removes the AppDataUpdated subscription made in the constructor.
        NotificationHub.Instance.AppDataUpdated -= CheckUserSession;
    }

    [ObservableProperty]
    private string _userBalance;

    [ObservableProperty]
    private string _accountId;

    [ObservableProperty]
    private string _userEmail;

    [ObservableProperty]
    private string _fullName;

    [ObservableProperty]
    private bool _isSeller;

    [ObservableProperty]
    private bool _showAdminItems;

    [ObservableProperty]
    private bool _showSellerItems;

    [ObservableProperty]
    private bool _showCustomerItems;

    [RelayCommand]
    async Task SignOut()
    {
        // The token and session are cleared before the notification, so handlers reading the
        // session see no user and clear their fields; navigation comes last.
        SecureStorage.Remove(Constants.SaveToken);
        AppSession.SetCurrentUser(null);
        NotificationHub.Instance.NotifyAppDataUpdated();
        await Shell.Current.GoToAsync(AppRoutes.LoginPage);
    }

    private async void Connectivity_ConnectivityChanged(object? sender, ConnectivityChangedEventArgs e)
    {
        // Unknown counts as offline, the same as None.
        if (e.NetworkAccess == NetworkAccess.Unknown || e.NetworkAccess == NetworkAccess.None)
        {
            await Toast.Make("لقد فقدت الاتصال بالإنترنت، سوف يتم العمل في وضع عدم الاتصال", ToastDuration.Short, 20).Show();
            // Only IsSeller is cleared here; ShowSellerItems keeps its value until
            // CheckUserSession runs again.
            IsSeller = false;
        }
        else
        {
            await Toast.Make("تمت استعادة الاتصال بالإنترنت ؛ سيتم التحديث وتحميل الطلاب المسجلين حديثًا", ToastDuration.Short, 20).Show();
        }
    }

    /// <summary>
    /// Fills the flyout from the current session: e-mail, name, account id and balance, and which
    /// menu items the role may see. Signed out, everything is cleared.
    /// </summary>
    public void CheckUserSession()
    {
        var user = AppSession.GetCurrentUser();
        UserEmail = user?.Email;
        FullName = user?.Name;
        AccountId = user?.AccountId;
        UserBalance = user?.Balance;
        // With no user, IsSeller falls back to false and the text fields become null, so a
        // signed-out state shows no seller, admin or customer items.
        IsSeller = user?.IsSeller ?? false;
        ShowSellerItems = IsSeller;
        // The role match ignores case, so "admin" and "ADMIN" both show admin items; a null
        // RoleName gives false.
        ShowAdminItems = string.Equals(user?.RoleName, "Admin", StringComparison.OrdinalIgnoreCase);
        // Customer items need a signed-in non-seller, so the seller and customer flags are never
        // both true.
        ShowCustomerItems = user != null && !IsSeller;
    }

    /// <summary>
    /// A TextChangedMessage carries the new balance.
    /// </summary>
    private void OnTextChangedMessage(object recipient, TextChangedMessage message)
    {
        // The shown balance changes even when no one is signed in; the session copy is written
        // only when a user exists, so a later CheckUserSession shows the same value.
        UserBalance = message.Value;
        if (AppSession.GetCurrentUser() is UserAccount user)
        {
            user.Balance = message.Value;
        }
    }

    /// <summary>
    /// Shows the balance the session holds.
    /// </summary>
    public void LoadAccountBalance()
    {
        // Null when no user is signed in.
        UserBalance = AppSession.GetCurrentUser()?.Balance;
    }
}
