/// <summary>
/// Outcome of a login attempt: a message, a success flag and whether a filter applied.
/// </summary>
public sealed class LoginFormState
{
    public string Info { get; set; }
    public bool Success { get; set; }
    public bool FilterApplied { get; set; }
}
