/// <summary>
/// Flat data holder for one receipt, with public fields for the receipt id, token, customer and
/// meter numbers, and decimal payment and balance amounts.
/// </summary>
public sealed class ReceiptRecord
{
    public int recipt_id;
    public string? token;

    public string? customer_number;
    public string? meter_number;
    /// <summary>
    /// The generation time is kept as a string, so no date parsing happens here.
    /// </summary>
    public string? gen_datetime;
    public string? gen_user;
    public decimal balance_paid;
    public decimal balance_paidA;
    public decimal balance_paidB;
    public decimal recharge_value;
    public decimal user_balance;
}
