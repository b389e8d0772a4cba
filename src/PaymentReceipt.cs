/*
 * Public fields carrying one payment's receipt number, customer, date, paid total, month and
 * balance.
 */
using System;

public sealed class PaymentReceipt
{
    public int reciptNo;
    public string customerId;
    public DateTime payedDate;
    public decimal totalPaidClean;
    public string monthNum;
    public decimal user_balance;
}
