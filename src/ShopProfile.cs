/// <summary>
/// Settable text fields for a shop's names, phone number, address and village.
/// </summary>
public sealed class ShopProfile
{
    public string CommercialName { get; set; }
    public string PhoneNum { get; set; }
    public string Address { get; set; }
    public string Village { get; set; }
    public string Name { get; set; }
}
