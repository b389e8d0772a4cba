/*
 * Carries one account operation's fields as settable auto-properties, with no validation or logic.
 */
using System;

public class PaymentRecord
{
    public string Operation { get;set; }
    public int AccountId { get;set; }
    public string CustOrAccountId { get;set; }
    public decimal Amount { get;set; }
    public decimal KwhOrTotalTransfer { get;set; }
    public string TokenOrMonthOrTax { get;set; }
    public int ReciptId { get;set; }
    public decimal Balance { get;set; }
    /// <summary>
    /// OperTime stays DateTime.MinValue unless assigned.
    /// </summary>
    public DateTime OperTime { get;set; }
}
