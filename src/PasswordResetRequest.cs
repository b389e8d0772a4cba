/// <summary>
/// Carries an email, a reset code and a new password together.
/// </summary>
public sealed class PasswordResetRequest
{
    public string Email { get; set; }

    public string ResetCode { get; set; }

    public string NewPassword { get; set; }
}
