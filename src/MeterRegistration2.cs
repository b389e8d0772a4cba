using SQLite;

public sealed class MeterRegistration2
{
    public MeterRegistration2() { }

    /// <summary>
    /// SQLite-net fills TravkarItemId on insert; leave it 0 for new rows.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int TravkarItemId { get;set; }
    public string MeterId { get;set; }
}
