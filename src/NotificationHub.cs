public sealed class NotificationHub
{
    #region STATICS

    /// <summary>
    /// The only instance; the private constructor keeps other code from creating another.
    /// </summary>
    private static readonly NotificationHub instance = new NotificationHub();

    #endregion

    #region FIELDS

    private EventHandler? notificationReceived;

    private string? lastMessage;

    private bool isSubscribed;

    private bool isPending;

    #endregion

    private NotificationHub()
    {
    }

    public static NotificationHub Instance => instance;

    public static NotificationHub Default() => instance;

    public static NotificationHub GetInstance() => instance;

    /// <summary>
    /// Raised when the session's user or role changes, so the flyout can update.
    /// </summary>
    public event Action? AppDataUpdated;

    public LoginFormState? LastState { get; private set; }

    public void NotifyAppDataUpdated() => AppDataUpdated?.Invoke();

    /// <summary>
    /// Keeps the signed-in role, seller and active flags and tells the listeners.
    /// </summary>
    public void Notify(LoginFormState state)
    {
        LastState = state;
        NotifyAppDataUpdated();
    }
}
