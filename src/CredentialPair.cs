/// <summary>
/// Holds an optional user name and password in two private fields.
/// </summary>
public sealed class CredentialPair
{
	string? UserName;
	string? Password;
}
