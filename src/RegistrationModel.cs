/*
 * Holds registration form data. Each of its seven properties carries Required, so DataAnnotations
 * validation fails while any one of them is null, empty or whitespace.
 */
using System.ComponentModel.DataAnnotations;

public sealed class RegistrationModel
{
    [Required]
    public string? FirstName { get; set; }

    [Required]
    public string? LastName { get; set; }

    [Required]
    public string? CommercialName { get; set; }

    [Required]
    public string? Email { get; set; }

    [Required]
    public string? Password { get; set; }

    [Required]
    public string? Village { get; set; }

    [Required]
    public string? Phone { get; set; }
}
