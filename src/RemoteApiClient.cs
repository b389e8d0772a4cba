/*
 * Wraps the app's calls to a remote HTTP service behind IRequestProcessor. Each method gets a
 * named client from the injected IHttpClientFactory, sends a GET or a JSON POST to a path read
 * from StringTable, and parses the reply body into an ApiResponse with Newtonsoft.Json. The shared
 * session from AppSession supplies the bearer token for the calls that send one, and RefreshToken
 * writes new tokens back into that session and into SecureStorage. Most methods catch any
 * exception and hand back the ErrorConnectivity text instead of throwing, so callers read Message
 * and Data rather than catching. GetBalance and SaveUserSession also drive the UI through
 * Shell.Current, showing an alert or navigating.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

/// <summary>
/// Keeps no state besides the factory, so each call builds its own client and headers. Whether a
/// method checks the HTTP status varies: some call EnsureSuccessStatusCode and turn a non-success
/// reply into the connectivity message, while others parse whatever body comes back.
/// </summary>
public sealed class RemoteApiClient : IRequestProcessor
{
    /// <summary>
    /// Supplied by dependency injection and used by every request method to create a client under
    /// the Http name.
    /// </summary>
    private readonly IHttpClientFactory _httpClientFactory;
    public RemoteApiClient(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    /// <summary>
    /// Client name passed to CreateClient in every method; the text is looked up in StringTable on
    /// each access.
    /// </summary>
    private static string Http => StringTable.Get(1793869482);

    /// <summary>
    /// Message placed in the result when a call throws, so the UI shows one common error text.
    /// </summary>
    private static string ErrorConnectivity => StringTable.Get(1793870077);

    /// <summary>
    /// Builds the URL from two table strings followed by the page index, so page 3 ends the path
    /// with "3". EnsureSuccessStatusCode sends a non-success status to the catch, so the caller
    /// gets the connectivity message rather than a parsed error body.
    /// </summary>
    public async Task<ApiResponse> LoadPage(int pageIndex)
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            string api = $"{StringTable.Get(1793869834)}{StringTable.Get(1793869866)}{pageIndex}";
            HttpResponseMessage response = await client.GetAsync(api);
            response.EnsureSuccessStatusCode();

            var json = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }
        return result;
    }

    public async Task<(bool success, string message)> SignUp(RegistrationModel request)
    {
        // Reads the Android device id from Settings.Secure before the try block; it goes out as
        // the dispositivoId header.
        var android_id = Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
        string resp = string.Empty;
        bool success = false;
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            var appVersion = Microsoft.Maui.ApplicationModel.AppInfo.VersionString;
            // A header is added only when its value is not blank, so an empty version or device id
            // means the header is left off.
            if (!string.IsNullOrWhiteSpace(appVersion))
            {
                client.DefaultRequestHeaders.Add("App-Version", appVersion);
            }
            if (!string.IsNullOrWhiteSpace(android_id))
            {
                client.DefaultRequestHeaders.Add("dispositivoId", android_id);
            }

            var response = await client.PostAsJsonAsync(StringTable.Get(1793871320), request);

            // When the status is a success, resp stays empty, so deserializing it yields null and
            // a success returns no message.
            success = response.IsSuccessStatusCode;
            if (!success)
            {
                resp = await response.Content.ReadAsStringAsync();
            }
            var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(resp);
            return (success, result?.Message);
        }
        catch (Exception)
        {
        }
        // Reached only after an exception. The pair keeps whatever success held at that point,
        // which is false if the POST itself threw.
        return (success, ErrorConnectivity);
    }

    /// <summary>
    /// Posts with the bearer token and parses the body without checking the status, so an error
    /// reply from the server comes back in its parsed form.
    /// </summary>
    public async Task<ApiResponse> GetCleanMonths(MeterPayment request)
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            // When there is no current session, the null-conditional gives a null token and the
            // header value is just "Bearer ".
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
            HttpResponseMessage response = await client.PostAsJsonAsync(StringTable.Get(1793870475), request);

            var resp = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(resp);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }
        return result;
    }

    /// <summary>
    /// Sends no token. The account id is appended straight onto the table path, and a non-success
    /// status becomes the connectivity message through EnsureSuccessStatusCode.
    /// </summary>
    public async Task<ApiResponse> GetAccountName(int accountId)
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            string api = StringTable.Get(1793870758) + accountId;
            HttpResponseMessage response = await client.GetAsync(api);
            response.EnsureSuccessStatusCode();

            var json = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }
        return result;
    }

    public async Task<ApiResponse> ResetPassword(PasswordResetRequest request)
    {
        // Network and parse failures give the connectivity message, and a non-success status is
        // parsed like a normal reply.
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            var response = await client.PostAsJsonAsync(StringTable.Get(1793871125), request);

            var json = await response.Content.ReadAsStringAsync();
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
        }
        return new ApiResponse { Message = ErrorConnectivity };
    }

    /// <summary>
    /// Has no try block, so network or parse exceptions reach the caller instead of becoming the
    /// connectivity message.
    /// </summary>
    public async Task<ApiResponse> GetImages()
    {
        var client = _httpClientFactory.CreateClient(Http);
        client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
        HttpResponseMessage response = await client.GetAsync(StringTable.Get(1793870576));

        var json = await response.Content.ReadAsStringAsync();
        return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
    }

    public async Task<ApiResponse> GetBalance(LoginRequest request)
    {
        // Clears Password on the caller's own object before it is serialized, so the caller sees
        // it empty afterwards.
        request.Password = string.Empty;
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            var appVersion = Microsoft.Maui.ApplicationModel.AppInfo.VersionString;
            if (!string.IsNullOrWhiteSpace(appVersion))
            {
                client.DefaultRequestHeaders.Add("App-Version", appVersion);
            }

            var response = await client.PostAsJsonAsync(StringTable.Get(1793869903), request);
            var json = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }

        // Runs even when the request above failed: the catch leaves Data null, and the result with
        // the connectivity message is returned as it is.
        if (result.Data?.ToString().StartsWith(StringTable.Get(1793869933)) == true)
        {
            // Data is split on '&'. The first piece becomes the alert text and the second replaces
            // Data. For "abc&42" the alert shows "abc", Data becomes "42", and anything after a
            // second '&' is dropped.
            var parts = result.Data.ToString().Split('&');
            string message = parts[0];
            result.Data = parts[1];
            await Shell.Current.DisplayAlert(StringTable.Get(1793869922), message, StringTable.Get(1793870739));
        }

        // Runs after the split, so when an alert was shown this check compares the replaced Data,
        // not the original string, against AccountIsNotActive.
        if (result.Data?.ToString() == AppConstants.AccountIsNotActive)
        {
            await Shell.Current.GoToAsync(StringTable.Get(1793870772));
        }
        return result;
    }

    /// <summary>
    /// Sends the bearer token and parses the reply regardless of status; an exception gives the
    /// connectivity message.
    /// </summary>
    public async Task<ApiResponse> ResendActivationCode(PasswordResetRequest request)
    {
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
            var response = await client.PostAsJsonAsync(StringTable.Get(1793871358), request);

            var json = await response.Content.ReadAsStringAsync();
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
        }
        return new ApiResponse { Message = ErrorConnectivity };
    }

    /// <summary>
    /// A GET with no token. The URL is two table strings plus the account id, and a non-success
    /// status becomes the connectivity message.
    /// </summary>
    public async Task<ApiResponse> GetUserSession(int accountId)
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            string api = $"{StringTable.Get(1793870506)}{StringTable.Get(1793870534)}{accountId}";
            HttpResponseMessage response = await client.GetAsync(api);
            response.EnsureSuccessStatusCode();

            var json = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }
        return result;
    }

    /// <summary>
    /// Parses the login reply whatever the status. On an exception it returns the connectivity
    /// message with Data set to null, so callers can test Data to see whether a reply arrived.
    /// </summary>
    public async Task<ApiResponse> SignIn(LoginRequest request)
    {
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            var response = await client.PostAsJsonAsync(StringTable.Get(1793869987), request);

            var json = await response.Content.ReadAsStringAsync();
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
        }
        return new ApiResponse { Data = null, Message = ErrorConnectivity };
    }

    /// <summary>
    /// Returns nothing and swallows exceptions, so the caller cannot tell whether the session was
    /// saved. A non-success status navigates to the same route key GetBalance uses for an inactive
    /// account.
    /// </summary>
    public async Task SaveUserSession(UserSession request)
    {
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            var response = await client.PostAsJsonAsync(StringTable.Get(1793871013), request);
            if (!response.IsSuccessStatusCode)
            {
                await Shell.Current.GoToAsync(StringTable.Get(1793870772));
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returns true only when the HTTP status is a success, the body's result_code is 200, and the
    /// new session has been written to SecureStorage. Any other outcome returns false.
    /// </summary>
    public async Task<bool> RefreshToken()
    {
        bool refreshed = false;
        // The current tokens are read before the try block with no null check, so anything thrown
        // while reading the session reaches the caller instead of becoming false.
        var tokens = new AuthTokens
        {
            RefreshToken = AppSession.GetCurrent().RefreshToken,
            AccessToken = AppSession.GetCurrent().AccessToken
        };
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            var response = await client.PostAsJsonAsync(StringTable.Get(1793870444), tokens);
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
                // The HTTP status alone is not enough; the body's own result_code must also be 200
                // before the tokens are replaced.
                if (result.result_code == 200)
                {
                    // Data holds the token pair as JSON, so its text form is parsed a second time
                    // into AuthTokens.
                    var newTokens = Newtonsoft.Json.JsonConvert.DeserializeObject<AuthTokens>(result.Data.ToString());
                    AppSession.GetCurrent().AccessToken = newTokens.AccessToken;
                    AppSession.GetCurrent().RefreshToken = newTokens.RefreshToken;
                    // The whole session object, now holding both new tokens, is serialized and
                    // stored under AppConstants.UserSecureStorage, so the stored copy matches the
                    // in-memory session.
                    string session = Newtonsoft.Json.JsonConvert.SerializeObject(AppSession.GetCurrent());
                    await SecureStorage.SetAsync(AppConstants.UserSecureStorage, session);
                    refreshed = true;
                }
            }
        }
        catch (Exception)
        {
        }
        return refreshed;
    }

    /// <summary>
    /// A token-bearing GET; EnsureSuccessStatusCode turns a non-success status into the
    /// connectivity message.
    /// </summary>
    public async Task<ApiResponse> GetContacts()
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
            HttpResponseMessage response = await client.GetAsync(StringTable.Get(1793870706));
            response.EnsureSuccessStatusCode();

            var json = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }
        return result;
    }

    public async Task<ApiResponse> RequestPasswordReset(LoginRequest request)
    {
        // Overwrites Password on the caller's object with a table value before posting.
        request.Password = StringTable.Get(1793870651);
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            var response = await client.PostAsJsonAsync(StringTable.Get(1793870643), request);

            var json = await response.Content.ReadAsStringAsync();
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
        }
        return new ApiResponse { Message = ErrorConnectivity };
    }

    /// <summary>
    /// Sends both the bearer token and the App-Version header when a version is available, then
    /// parses the reply whatever the status.
    /// </summary>
    public async Task<ApiResponse> Transfer(TransferDetails request)
    {
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
            var appVersion = Microsoft.Maui.ApplicationModel.AppInfo.VersionString;
            if (!string.IsNullOrWhiteSpace(appVersion))
            {
                client.DefaultRequestHeaders.Add("App-Version", appVersion);
            }
            var response = await client.PostAsJsonAsync(StringTable.Get(1793871207), request);

            var json = await response.Content.ReadAsStringAsync();
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
        }
        return new ApiResponse { Message = ErrorConnectivity };
    }

    /// <summary>
    /// Posts the paging query with the bearer token and parses the reply without a status check.
    /// </summary>
    public async Task<ApiResponse> GetRecords(PagedUserQuery request)
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
            HttpResponseMessage response = await client.PostAsJsonAsync(StringTable.Get(1793870387), request);

            var resp = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(resp);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }
        return result;
    }

    /// <summary>
    /// Downloads with the bearer token, writes the bytes into a DownloadedFiles folder under the
    /// app data directory, and returns the local path. Any failure is written to the console and
    /// returns an empty string, so callers test for empty rather than catching.
    /// </summary>
    public async Task<string> DownloadAndSaveFileAsync(string sourceUrl)
    {
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);

            byte[] fileBytes = await client.GetByteArrayAsync(sourceUrl);
            // The file name is the last segment of the URL path, so two URLs ending in the same
            // name share one local path and the later download replaces the earlier one.
            string fileName = Path.GetFileName(new Uri(sourceUrl).LocalPath);
            string folderPath = Path.Combine(FileSystem.AppDataDirectory, "DownloadedFiles");
            string localFilePath = Path.Combine(folderPath, fileName);

            // Creates the folder on first use; WriteAllBytesAsync needs the directory to exist.
            if (!Directory.Exists(folderPath)) { Directory.CreateDirectory(folderPath); }

            await File.WriteAllBytesAsync(localFilePath, fileBytes);
            return localFilePath;
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error al descargar el archivo: " + ex.Message);
            return string.Empty;
        }
    }

    /// <summary>
    /// Sends no token and parses the reply regardless of status.
    /// </summary>
    public async Task<ApiResponse> RegisterMeter(MeterRegistration request)
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            HttpResponseMessage response = await client.PostAsJsonAsync(StringTable.Get(1793871156), request);

            var resp = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(resp);
        }
        catch (Exception)
        {
            // Uses its own table message rather than ErrorConnectivity when the call throws.
            result = new ApiResponse { Message = StringTable.Get(1793871192) };
        }
        return result;
    }

    /// <summary>
    /// Posts the paging info with the bearer token and parses the reply without checking the
    /// status.
    /// </summary>
    public async Task<ApiResponse> GetShops(PagingInfo request)
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
            HttpResponseMessage response = await client.PostAsJsonAsync(StringTable.Get(1793870349), request);

            var resp = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(resp);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }
        return result;
    }

    /// <summary>
    /// Sends the bearer token, parses the reply whatever its status, and falls back to the
    /// connectivity message on an exception.
    /// </summary>
    public async Task<ApiResponse> ActivateAccount(PasswordResetRequest request)
    {
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
            var response = await client.PostAsJsonAsync(StringTable.Get(1793869959), request);

            var json = await response.Content.ReadAsStringAsync();
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
        }
        catch (Exception)
        {
        }
        return new ApiResponse { Message = ErrorConnectivity };
    }

    public async Task<(bool success, string message)> UpdateProfile(RegistrationModel request)
    {
        // Clears the password on the caller's model before posting, as GetBalance does.
        request.Password = string.Empty;
        string resp = string.Empty;
        bool success = false;
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            var response = await client.PostAsJsonAsync(StringTable.Get(1793870982), request);

            // Same shape as SignUp: on success the body is never read, and the reply is
            // (true, null).
            success = response.IsSuccessStatusCode;
            if (!success)
            {
                resp = await response.Content.ReadAsStringAsync();
            }
            var result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(resp);
            return (success, result?.Message);
        }
        catch (Exception)
        {
        }
        // Reached only after an exception, with success still false if the POST threw.
        return (success, ErrorConnectivity);
    }

    /// <summary>
    /// Sends the bearer token and App-Version header, as Transfer does, and parses the body without
    /// a status check.
    /// </summary>
    public async Task<ApiResponse> PayClean(MeterPayment request)
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
            var appVersion = Microsoft.Maui.ApplicationModel.AppInfo.VersionString;
            if (!string.IsNullOrWhiteSpace(appVersion))
            {
                client.DefaultRequestHeaders.Add("App-Version", appVersion);
            }
            HttpResponseMessage response = await client.PostAsJsonAsync(StringTable.Get(1793870412), request);

            var resp = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(resp);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }
        return result;
    }

    /// <summary>
    /// Same header handling as PayClean, posting to a different table path. A server-side error
    /// body comes back parsed, not as the connectivity message.
    /// </summary>
    public async Task<ApiResponse> RechargeMeter(MeterPayment request)
    {
        var result = new ApiResponse();
        try
        {
            var client = _httpClientFactory.CreateClient(Http);
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSession.GetCurrent()?.AccessToken);
            var appVersion = Microsoft.Maui.ApplicationModel.AppInfo.VersionString;
            if (!string.IsNullOrWhiteSpace(appVersion))
            {
                client.DefaultRequestHeaders.Add("App-Version", appVersion);
            }
            HttpResponseMessage response = await client.PostAsJsonAsync(StringTable.Get(1793870675), request);

            var resp = await response.Content.ReadAsStringAsync();
            result = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(resp);
        }
        catch (Exception)
        {
            result = new ApiResponse { Message = ErrorConnectivity };
        }
        return result;
    }
}
