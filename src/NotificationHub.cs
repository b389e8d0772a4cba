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
}
