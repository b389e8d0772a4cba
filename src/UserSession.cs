/*
 * Holds one user's session fields as settable properties, without logic.
 */
using System;

public sealed class UserSession
{
    public string UserId { get;set; }
    public int AccountId { get;set; }
    public string DeviceId { get;set; }
    public DateTime LastLoginDate { get;set; }
}
