/// <summary>
/// Keys, routes and messages of the account and transfer flows.
/// </summary>
public static class Constants
{
    /// <summary>
    /// The secure-storage key of the signed-in user.
    /// </summary>
    public static string SaveToken => AppConstants.UserSecureStorage;

    public static string TransferOperation => OperationNames.aka(0x6AEC4C3F);
    public static string ConfirmTransferationPage => StringTable.aka(1793868829);
    public const string ReceiverPageParameters = "transferViewModel";
    public const string TransferDonePage = AppRoutes.HomePage;
    public const string TRYSell = "True";
    public const string SnackbarFontFamily = "OpenSansRegular";
    public const string TransferSuccessMessage = "تمت عملية التحويل بنجاح";
    public const string BalnceMessage = "رصيدك غير كاف لإتمام العملية";
    public const string TRYIsEmptyMessage = "لا يتوفر سعر صرف الليرة التركية حاليا";
    public const string TransferOver50Message = "انتبه: المبلغ أكبر من 50 دولار";
}

public static class AppConstants
{
    /// <summary>
    /// The key the sign-in stores the user under.
    /// </summary>
    public static string UserSecureStorage => StringTable.Get(1793871250);
    public const string LastActivationUserSecureStorage = "LastActivationUser";

    /// <summary>
    /// Balance texts: what the server answers when it does not serve this account or app (the value
    /// RemoteApiClient.GetBalance checks), what shows when the balance could not be read, and what
    /// shows offline.
    /// </summary>
    public static string AccountIsNotActive => StringTable.Get(1793870726);
    public const string EmptyString = "";
    public const string GetNoData = "لا توجد بيانات";
    public const string OfflineBalance = "غير متصل";
}

public static class AppRoutes
{
    public const string LoginPage = "//LoginView";
    public const string HomePage = "//HomePage";
    public const string MaintenancePage = "//ExpirePage";
}

/// <summary>
/// The addresses the app talks to: one place, read from the environment and defaulting to the
/// server stand-in on this machine.
/// </summary>
public static class Servicee
{
    public static string ApiBaseAddress =>
        Environment.GetEnvironmentVariable("APP_API_BASE_ADDRESS") ?? "http://127.0.0.1:5080/";

    public static string IsqichGetCush =>
        Environment.GetEnvironmentVariable("APP_RATES_ADDRESS") ?? "http://127.0.0.1:5080/api/getRates?id=5";
}

/// <summary>
/// The device's id, as Android gives it.
/// </summary>
public static class DeviceInfo
{
    public static string GetUserDeviceId() =>
        Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

    public static string GetDeviceId() => GetUserDeviceId();
}
