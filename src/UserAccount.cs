/// <summary>
/// Settable data for one user account: identifiers, access and refresh tokens, email, role name, a
/// balance kept as text, and active and seller flags.
/// </summary>
public sealed class UserAccount
{
    public string Name { get; set; }
    public string UserID { get; set; }
    public string AccountId { get; set; }
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public string Email { get; set; }
    public string RoleName { get; set; }
    public string Balance { get; set; }
    public bool IsActive { get; set; }
    public bool IsSeller { get; set; }
}
