/// <summary>
/// Plain data holder for a transfer, with an account id and four settable decimal amounts.
/// </summary>
public sealed class TransferDetails
{
    public int AccuontId { get; set; }

    public decimal Amount0Transfer { get; set; }
    public decimal AmountTransfer { get; set; }
    public decimal Tax { get; set; }
    public decimal BalanceTransfer { get; set; }
}
