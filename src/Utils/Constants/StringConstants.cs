namespace App.Utils.Constants;

/// <summary>
/// Values the account forms send and check.
/// </summary>
public static class StringConstants
{
    /// <summary>
    /// Sent where a request needs a password but the user gives none (activation code requests).
    /// </summary>
    public const string dummy_password = "Dummy@0000";

    /// <summary>
    /// Sent where a request needs a code but the user gives none (activation code requests).
    /// </summary>
    public const string dummy_reset_activation_code = "000000";

    /// <summary>
    /// ASCII letters, digits and the listed symbols only, as the sign-up form checks.
    /// </summary>
    public const string password_regex = @"^[a-zA-Z0-9!@#$%^&*()-_=+[\]{};:,.<>\/?|]+$";
}
