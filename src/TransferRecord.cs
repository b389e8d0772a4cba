using System.Text.Json;
using System.Text.Json.Nodes;
using SQLite;

/// <summary>Receipt and balances of a balance transfer.</summary>
public sealed class TransferRecord
{
    public int recipt_id;
    public decimal userBalance;
    public decimal balanceTransfer;
}
