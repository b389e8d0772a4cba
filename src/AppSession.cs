/// <summary>
/// Keeps the signed-in user in one static field that every caller shares. Each getter returns that
/// field and each setter overwrites it, so the last call wins and passing null clears the user.
/// Unlike that field, isReady is an instance field, so each AppSession object has its own.
/// </summary>
public sealed class AppSession
{
    #region STATICS

    private static UserAccount? currentUser;

    public bool isReady;

    #endregion

    public static UserAccount? GetCurrentUser() => currentUser;

    public static UserAccount? CurrentUser() => currentUser;

    public static UserAccount? GetCurrent() => currentUser;

    public static UserAccount? User() => currentUser;


    public static UserAccount? GetUserData() => currentUser;


    public static void SetCurrentUser(UserAccount? user) => currentUser = user;

    public static void CurrentUser(UserAccount? user) => currentUser = user;

    public static void User(UserAccount? user) => currentUser = user;

    /// <summary>
    /// The local database file lives in the app's data folder.
    /// </summary>
    public static string GetDatabasePath() => Path.Combine(FileSystem.AppDataDirectory, "records.db3");
}
