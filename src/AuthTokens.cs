/// <summary>
/// Holds the access token and refresh token strings as a pair.
/// </summary>
public sealed class AuthTokens
{
    public string AccessToken { get; set; }

    public string RefreshToken { get; set; }
}
