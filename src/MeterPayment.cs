/*
 * Carries a meter payment; DataAnnotations validation requires meter_id and total_paid.
 */
using System.ComponentModel.DataAnnotations;

public sealed class MeterPayment
{
    public MeterPayment()
    {
    }

    [Required]
    public string meter_id { get; set; }

    [Required]
    public string total_paid { get; set; }

    /// <summary>
    /// Optional, since it has no Required attribute.
    /// </summary>
    public string Month { get; set; }
}
