/*
 * Carries an e-mail and a meter id, both marked required for data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;

public sealed class MeterRegistration
{
	[Required]
	public string? Email { get; set; }

	[Required]
	public string? MeterId { get; set; }
}
