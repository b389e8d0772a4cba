/*
 * Drives a sign-in form. Login and Password raise change notifications, ValidateLoginInput turns
 * IsLoginEnabled on or off, and LoginInCommand runs ExecuteLogin. ExecuteLogin sends the
 * credentials and device id through the injected IRequestProcessor, reads the returned access
 * token's claims into a UserAccount, stores that account as JSON in SecureStorage and makes it the
 * session user. It then broadcasts the balance and a LoginFormState, clears the password and
 * navigates depending on whether the account is active. The other two commands only navigate to
 * routes taken from StringTable.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

public sealed partial class LoginViewModel : NotifyingModel
{
	bool isLoginEnabled;
	string login = string.Empty;
	bool loginHasError, passwordHasError;
	string password = string.Empty;
	readonly IRequestProcessor requestProcessor;
	public LoginViewModel(IRequestProcessor processor)
	{
		requestProcessor = processor;
		GoSignUpCommand = new Command(OnGoToSignUpPage);
		LoginInCommand = new Command(ExecuteLogin);
		GoToForgotPasswordPageCommand = new Command(ExecuteForgotPasswordClicked);
	}
	public ICommand GoSignUpCommand { get; private set; }
	public ICommand LoginInCommand { get; set; }
	public ICommand GoToForgotPasswordPageCommand { get; private set; }

	public bool IsLoginEnabled { get => isLoginEnabled; set => SetProperty(ref isLoginEnabled, value); }
	public string Login { get => login; set => SetProperty(ref login, value); }
	public bool LoginHasError { get => loginHasError; set => SetProperty(ref loginHasError, value); }
	public string Password { get => password; set => SetProperty(ref password, value); }
	public bool PasswordHasError { get => passwordHasError; set => SetProperty(ref passwordHasError, value); }

	/// <summary>
	/// Disables the button while the attempt runs; each return that ends the attempt sets it back
	/// to true first.
	/// </summary>
	async void ExecuteLogin(object? obj)
	{
		IsLoginEnabled = false;
		if (string.IsNullOrWhiteSpace(Login) || string.IsNullOrWhiteSpace(Password))
		{
			IsLoginEnabled = true;
			return;
		}
		var device_id = DeviceInfo.GetUserDeviceId();

		LoginRequest request = new()
		{
			UserName = Login,
			Password = Password,
			DeviceId = device_id
		};
		ApiResponse response = await requestProcessor.SignIn(request);
		// Any result_code other than 200 counts as failure: the server's Message is shown in a
		// short toast and nothing is stored.
		if (response.result_code != 200)
		{
			IsLoginEnabled = true;
			await Toast.Make(response.Message, ToastDuration.Short, 18).Show();
			return;
		}

		// Data is turned back into JSON text and parsed as AuthTokens, and the access token is
		// decoded only to read its claims.
		AuthTokens? tokens = JsonConvert.DeserializeObject<AuthTokens>(response.Data.ToString());
		var jwt = new JwtSecurityTokenHandler().ReadToken(tokens.AccessToken) as JwtSecurityToken;
		// Each claim is found by exact type name, and the first match is used.
		string userId = jwt.Claims.FirstOrDefault(IsUserIdClaim).Value;
		string name = jwt.Claims.FirstOrDefault(IsNameClaim).Value;
		string accountId = jwt.Claims.FirstOrDefault(IsAccountIdClaim).Value;
		string balance = jwt.Claims.FirstOrDefault(IsBalanceClaim).Value;
		string roleName = jwt.Claims.FirstOrDefault(IsRoleNameClaim).Value;
		string isActive = jwt.Claims.FirstOrDefault(IsActiveClaim).Value;
		string isSeller = jwt.Claims.FirstOrDefault(IsSellerClaim).Value;
		// The e-mail comes from the typed login text, not from a claim.
		string email = request.UserName;

		// Convert.ToBoolean accepts "true" or "false" in any letter case, throws FormatException
		// on other text and gives false for null.
		UserAccount user = new()
		{
			Email = email,
			Name = name,
			AccessToken = tokens.AccessToken,
			RefreshToken = tokens.RefreshToken,
			UserID = userId,
			AccountId = accountId,
			Balance = balance,
			RoleName = roleName,
			IsActive = Convert.ToBoolean(isActive),
			IsSeller = Convert.ToBoolean(isSeller)
		};
		string userJson = JsonConvert.SerializeObject(user);
		await SecureStorage.SetAsync(AppConstants.UserSecureStorage, userJson);

		// The session must be set here, because the lines below read the user back through
		// AppSession.CurrentUser().
		AppSession.CurrentUser(user);
		WeakReferenceMessenger.Default.Send(new TextChangedMessage(AppSession.CurrentUser().Balance));
		LoginFormState formState = new();
		// Form state is built from the role, seller flag and active flag, then published through
		// NotificationHub.
		formState.Update(AppSession.CurrentUser().RoleName);
		formState.UpdateSeller(AppSession.CurrentUser().IsSeller);
		formState.Update(AppSession.CurrentUser().IsActive);
		NotificationHub.Default().Notify(formState);
		// Clearing the password is queued to the main thread, so it may run after the navigation
		// below starts.
		MainThread.BeginInvokeOnMainThread(OnLoginCompleted);
		IsLoginEnabled = true;

		// Inactive accounts go to their own route and skip the success toast.
		if (!user.IsActive)
		{
			await Shell.Current.GoToAsync(StringTable.Get(1793869236));
			return;
		}

		CancellationTokenSource cancellationTokenSource = new();
		await Toast.Make(StringTable.Get(1793872383), ToastDuration.Short, 20).Show(cancellationTokenSource.Token);
		await Shell.Current.GoToAsync(StringTable.Get(1793869309));
	}

	async void OnGoToSignUpPage(object? obj)
	{
		await Shell.Current.GoToAsync(StringTable.aka(1793869163));
	}

	async void ExecuteForgotPasswordClicked(object? obj)
	{
		await Shell.Current.GoToAsync(StringTable.aka(1793868870));
	}

	/// <summary>
	/// The login button is usable once both e-mail and password hold text.
	/// </summary>
	public void ValidateLoginInput()
	{
		// Whitespace-only text counts as empty, the same test ExecuteLogin makes before it sends
		// anything.
		IsLoginEnabled = !string.IsNullOrWhiteSpace(Login) && !string.IsNullOrWhiteSpace(Password);
	}

	/// <summary>
	/// The password is not kept on the page once the user is signed in.
	/// </summary>
	void OnLoginCompleted()
	{
		Password = string.Empty;
	}

	/// <summary>
	/// The claim type names are compared with ==, which is case-sensitive, so a token that uses
	/// other spellings gives no match.
	/// </summary>
	static bool IsUserIdClaim(System.Security.Claims.Claim claim) => claim.Type == "UserId";
	static bool IsNameClaim(System.Security.Claims.Claim claim) => claim.Type == "Name";
	static bool IsAccountIdClaim(System.Security.Claims.Claim claim) => claim.Type == "AccountId";
	static bool IsBalanceClaim(System.Security.Claims.Claim claim) => claim.Type == "Balance";
	static bool IsRoleNameClaim(System.Security.Claims.Claim claim) => claim.Type == "RoleName";
	static bool IsActiveClaim(System.Security.Claims.Claim claim) => claim.Type == "IsActive";
	static bool IsSellerClaim(System.Security.Claims.Claim claim) => claim.Type == "IsSeller";
}
