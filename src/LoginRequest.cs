/*
 * Login payload whose two credentials are marked Required, while Version and DeviceId default to
 * fixed strings.
 */
using System.ComponentModel.DataAnnotations;

public sealed class LoginRequest
{
    [Required]
    public string UserName { get; set; }

    [Required]
    public string Password { get; set; }

    public string Version { get; set; } = "3.4.3";
    public string DeviceId { get; set; } = "android";
}
