/// <summary>
/// Plain record of a contact's id, phone number and name.
/// </summary>
public sealed class Contact
{
    public int Id { get; set; }

    public string PhoneNum { set; get; }

    public string Name { set; get; }
}
