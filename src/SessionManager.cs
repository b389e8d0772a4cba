/// <summary>
/// Pages read the signed-in user through here; it is the user AppSession holds.
/// </summary>
public static class SessionManager
{
    public static UserAccount? GetLoginUserInfo() => AppSession.GetCurrentUser();

    public static UserAccount? GetCurrentUser() => AppSession.GetCurrentUser();
}
