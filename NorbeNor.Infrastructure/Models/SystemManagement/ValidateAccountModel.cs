/*
 * Input pairing a token with a registrant id; Token defaults to empty.
 */
namespace NorbeNor.Infrastructure.Models.SystemManagement;

public class ValidateAccountModel
{
    public string? Token { get; set; } = string.Empty;
    public int RegistrantId { get; set; } = 0;
}
