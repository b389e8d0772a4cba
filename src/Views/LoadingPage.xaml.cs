/*
 * Decides where the app goes each time this page is shown, using the account saved in secure
 * storage. OnNavigatedTo parses the saved JSON and hands the account to AppSession. Online, it
 * checks the server session's device, re-saves that session, fetches the balance and then checks
 * token expiry before choosing the maintenance, login or home page. Before going home it copies
 * the role and flags into _user, sends them through NotificationHub, and queues ToHomePage or
 * ToHomePageAfterRefresh on the main thread.
 */
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using System.IdentityModel.Tokens.Jwt;

namespace App.Views;

public sealed partial class LoadingPage : ContentPage
{
    private readonly IRequestProcessor _restService;

    /// <summary>
    /// Created once in the constructor and reused: its RoleName, IsSeller and IsActive are
    /// overwritten from AppSession.User() before each NotificationHub.Notify call.
    /// </summary>
    private LoginFormState _user;

    public LoadingPage(IRequestProcessor restService)
	{
		InitializeComponent();
		_restService = restService;
		_user = new();
	}

    /// <summary>
    /// Returns Data.ToString() from the balance response; a null Data throws here, and the caller's
    /// catch turns that into AppConstants.GetNoData.
    /// </summary>
    private async Task<string> GetBalanceAsync(LoginRequest objloginRequest) => (await _restService.GetBalance(objloginRequest)).Data.ToString();

    protected override async void OnNavigatedTo(NavigatedToEventArgs args)
    {
        #region Get Saved Email from Securestorage
        string userJson = await SecureStorage.GetAsync(AppConstants.UserSecureStorage);
        string lastActivationUserJson = await SecureStorage.GetAsync(AppConstants.LastActivationUserSecureStorage);

        // An absent or whitespace-only saved user skips all checks and goes straight to login, in
        // the final else.
        if (!string.IsNullOrWhiteSpace(userJson))
        {
            UserAccount ObjUser;

            try
            {
                ObjUser = JsonConvert.DeserializeObject<UserAccount>(userJson);
            }
            catch (Exception ex)
            {
                // Unreadable saved JSON clears Preferences and every secure storage entry, so the
                // next launch also finds no saved user, then routes to login.
                Preferences.Clear();
                SecureStorage.RemoveAll();
                await Shell.Current.GoToAsync(AppRoutes.LoginPage);
                return;
            }

            if (!ObjUser.IsActive)
            {
                await Shell.Current.GoToAsync(AppRoutes.LoginPage);
                return;
            }
            else
            {
                var objLoginRequest = new LoginRequest();

                objLoginRequest.UserName = ObjUser.Email;
                // Only the email is sent for the balance request; the password field is set to an
                // empty string.
                objLoginRequest.Password = string.Empty;

                var tokenHandler = new JwtSecurityTokenHandler();
                // The token is parsed before the connectivity check, but its ValidTo is compared
                // only on the online path.
                var jwtSecurityToken = tokenHandler.ReadToken(ObjUser.AccessToken) as JwtSecurityToken;

                // Runs before any branch below reads AppSession.User(), including the offline
                // branch.
                AppSession.User(ObjUser);

                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var deviceId = DeviceInfo.GetDeviceId()!;
                    int accountId = Convert.ToInt32(ObjUser.AccountId);
                    var result = await _restService.GetUserSession(accountId);

                    if (result.Data != null)
                    {
                        var updatedAccount = JsonConvert.DeserializeObject<UserSession>(result.Data.ToString());
                        // A session whose DeviceId differs from this device's ID sends the user to
                        // login. For example, a stored "A" against a current "B" means no balance
                        // fetch and no home page.
                        if (updatedAccount != null && updatedAccount.DeviceId != deviceId)
                        {
                            // Navigate to login page and return early
                            await Shell.Current.GoToAsync(AppRoutes.LoginPage);
                            return;
                        }

                        if (updatedAccount != null)
                        {
                            // For a matching or unset device, the session is stamped with this
                            // device and the current UTC time, then saved back with the numeric
                            // account ID.
                            updatedAccount.DeviceId = deviceId;
                            updatedAccount.LastLoginDate = DateTime.UtcNow;

                            // Update user data
                            updatedAccount.AccountId = accountId;
                            await _restService.SaveUserSession(updatedAccount);
                        }
                    }

                    else
                    {
                        // Navigate to login page and return early
                        await Shell.Current.GoToAsync(AppRoutes.LoginPage);
                        return;
                    }

                    try
                    {
                        var balanceJson = await GetBalanceAsync(objLoginRequest);

                        AppSession.User().Balance = balanceJson;
                        // The message goes out only after a successful fetch, so listeners never
                        // receive the GetNoData fallback.
                        WeakReferenceMessenger.Default.Send(new TextChangedMessage(AppSession.User().Balance));
                    }
                    catch(Exception ex)
                    {
                        AppSession.User().Balance = AppConstants.GetNoData;
                    }

                    // The balance checks come before the token check, so an expired token with an
                    // inactive-account balance still leads to the maintenance page, not a refresh.
                    if (AppSession.User().Balance == AppConstants.AccountIsNotActive)
                    {
                        await Shell.Current.GoToAsync(AppRoutes.MaintenancePage);
                    }
                    else if (AppSession.User().Balance == AppConstants.EmptyString)
                    {
                        await Shell.Current.GoToAsync(AppRoutes.MaintenancePage);
                    }
                    else if (jwtSecurityToken!.ValidTo < DateTime.UtcNow)
                    {
                        // The boolean result decides the route: true notifies and queues the home
                        // page, and false goes to login.
                        var refreshTokenResult = await _restService.RefreshToken();
                        if (refreshTokenResult)
                        {
                            _user.RoleName = AppSession.User().RoleName;
                            _user.IsSeller = AppSession.User().IsSeller;
                            _user.IsActive = AppSession.User().IsActive;
                            NotificationHub.GetInstance().Notify(_user);
                            // The navigation is queued on the UI thread and not awaited, so
                            // OnNavigatedTo can finish before the home page opens.
                            MainThread.BeginInvokeOnMainThread(ToHomePageAfterRefresh);
                        }
                        else
                        {
                            await Shell.Current.GoToAsync(AppRoutes.LoginPage);
                        }
                    }
                    else
                    {
                        _user.RoleName = AppSession.User().RoleName;
                        _user.IsSeller = AppSession.User().IsSeller;
                        _user.IsActive = AppSession.User().IsActive;
                        NotificationHub.GetInstance().Notify(_user);
                        MainThread.BeginInvokeOnMainThread(ToHomePage);
                    }

                    deviceId = null;
                }
                else
                {
                    // Offline, the device, session and token checks are all skipped, and the user
                    // goes home with the offline balance marker.
                    AppSession.User().Balance = AppConstants.OfflineBalance;

                    _user.RoleName = AppSession.User().RoleName;
                    _user.IsSeller = AppSession.User().IsSeller;
                    _user.IsActive = AppSession.User().IsActive;
                    NotificationHub.GetInstance().Notify(_user);
                    MainThread.BeginInvokeOnMainThread(ToHomePage);
                }

                objLoginRequest = null;
                jwtSecurityToken = null;
            }

            ObjUser = null;
        }
        else
        {
            await Shell.Current.GoToAsync(AppRoutes.LoginPage);
        }
        #endregion
    }

    /// <summary>
    /// Refreshes the balance, or the balance and rates, depending on which view model the Shell is
    /// bound to, then opens the home page.
    /// </summary>
    async void ToHomePage()
    {
        (Shell.Current.BindingContext as AccountViewModel)?.LoadAccountBalance();
        (Shell.Current.BindingContext as ChargeViewModel)?.LoadBalanceAndRates();
        await Shell.Current.GoToAsync(AppRoutes.HomePage);
    }

    /// <summary>
    /// Runs the same reload-then-navigate steps as ToHomePage and is queued only after a successful
    /// token refresh.
    /// </summary>
    async void ToHomePageAfterRefresh()
    {
        (Shell.Current.BindingContext as AccountViewModel)?.LoadAccountBalance();
        (Shell.Current.BindingContext as ChargeViewModel)?.LoadBalanceAndRates();
        await Shell.Current.GoToAsync(AppRoutes.HomePage);
    }
}
