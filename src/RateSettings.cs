/// <summary>
/// Holds a sale rate and a buy rate as doubles.
/// </summary>
public sealed class RateSettings
{
    public double SaleRate { get; set; }
    public double BuyRate { get; set; }
}
