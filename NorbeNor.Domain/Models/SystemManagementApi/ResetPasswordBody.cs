namespace NorbeNor.Domain.Models.SystemManagementApi;

/// <summary>
/// A password reset for a public (Type 0) or internal (Type 1) account, found by its e-mail.
/// </summary>
public class ResetPasswordBody
{
    public int Type { get; set; }
    public string Email { get; set; }
    public string Name { get; set; }
    public string NewPassword { get; set; }
    public string ConfirmPassword { get; set; }
}
