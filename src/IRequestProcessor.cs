using System.Threading.Tasks;

/// <summary>
/// One member for each request the app makes of its API. The registration calls return a success
/// flag with a message rather than an ApiResponse.
/// </summary>
public interface IRequestProcessor
{
	Task<ApiResponse> SignIn(LoginRequest request);
	Task<ApiResponse> GetRecords(PagedUserQuery query);
	Task<ApiResponse> GetShops(PagingInfo paging);
	Task<ApiResponse> RequestPasswordReset(LoginRequest request);
	Task<ApiResponse> ResetPassword(PasswordResetRequest request);
	Task<ApiResponse> ActivateAccount(PasswordResetRequest request);
	Task<ApiResponse> ResendActivationCode(PasswordResetRequest request);
	Task<ApiResponse> RechargeMeter(MeterPayment payment);
	Task<ApiResponse> PayClean(MeterPayment payment);
	Task<ApiResponse> Transfer(TransferDetails transfer);
	Task<(bool success, string message)> SignUp(RegistrationModel registration);
	Task<(bool success, string message)> UpdateProfile(RegistrationModel registration);
	Task<ApiResponse> GetBalance(LoginRequest request);
	Task<ApiResponse> GetAccountName(int accountId);
	Task<ApiResponse> GetUserSession(int accountId);
	/// <summary>
	/// Returns no response, so callers learn of a failure only through a thrown exception.
	/// </summary>
	Task SaveUserSession(UserSession session);
	Task<ApiResponse> GetCleanMonths(MeterPayment payment);
	Task<ApiResponse> GetImages();
	Task<ApiResponse> RegisterMeter(MeterRegistration registration);
	Task<ApiResponse> GetContacts();
	/// <summary>
	/// Downloads the file at the address and returns where it was saved, or an empty string.
	/// </summary>
	Task<string> DownloadAndSaveFileAsync(string url);
	Task<bool> RefreshToken();
}
