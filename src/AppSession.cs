public sealed class AppSession
{
    #region STATICS

    /// <summary>
    /// Static, so every AppSession instance shares the same current user.
    /// </summary>
    private static UserAccount? currentUser;

    public bool isReady;

    #endregion
}
