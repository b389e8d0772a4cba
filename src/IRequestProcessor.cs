using System.Threading.Tasks;

/// <summary>
/// Implementations pair one request type with several verbs (Submit, Fetch, Dispatch), so overloads
/// are chosen by argument type. Registration calls return a success flag with a message rather than
/// an ApiResponse.
/// </summary>
public interface IRequestProcessor
{
	Task<ApiResponse> Submit(LoginRequest request);
	Task<ApiResponse> Submit(PagedUserQuery query);
	Task<ApiResponse> Submit(PagingInfo paging);
	Task<ApiResponse> Fetch(LoginRequest request);
	Task<ApiResponse> Submit(PasswordResetRequest request);
	Task<ApiResponse> Fetch(PasswordResetRequest request);
	Task<ApiResponse> Dispatch(PasswordResetRequest request);
	Task<ApiResponse> Submit(MeterPayment payment);
	Task<ApiResponse> Fetch(MeterPayment payment);
	Task<ApiResponse> Submit(TransferDetails transfer);
	Task<(bool, string)> Submit(RegistrationModel registration);
	Task<(bool, string)> Fetch(RegistrationModel registration);
	Task<ApiResponse> Dispatch(LoginRequest request);
	Task<ApiResponse> Submit(int id);
	Task<ApiResponse> Fetch(int id);
	/// <summary>
	/// Returns no response, so callers learn of a failure only through a thrown exception.
	/// </summary>
	Task Submit(UserSession session);
	Task<ApiResponse> Dispatch(MeterPayment payment);
	Task<ApiResponse> Fetch();
	Task<ApiResponse> Submit(MeterRegistration registration);
	Task<ApiResponse> Submit();
	/// <summary>
	/// Downloads the file at the address and returns where it was saved, or an empty string.
	/// </summary>
	Task<string> Submit(string url);
	Task<bool> RefreshToken();
}
