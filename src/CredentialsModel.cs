/// <summary>
/// Stores a password in a backing field behind a plain get/set property, with no checks.
/// </summary>
public sealed class CredentialsModel
{
    string? _userName;
    string? _password;

    public string? Password
    {
        get => _password;
        set => _password = value;
    }
}
