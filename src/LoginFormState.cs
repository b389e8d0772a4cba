/// <summary>
/// Holds login outcome fields and role flags; Update(string) sets RoleName, Update(bool) sets
/// IsActive, and UpdateSeller sets IsSeller.
/// </summary>
public sealed class LoginFormState
{
    public string Info { get; set; }
    public bool Success { get; set; }
    public bool FilterApplied { get; set; }

    public string RoleName { get; set; }
    public bool IsSeller { get; set; }
    public bool IsActive { get; set; }

    public void Update(string roleName) => RoleName = roleName;

    public void UpdateSeller(bool isSeller) => IsSeller = isSeller;

    public void Update(bool isActive) => IsActive = isActive;
}
