/*
 * Reply to a password reset, with messages and a success flag but no data.
 */
namespace NorbeNor.Domain.Models;

public class PasswordResetReturn
{
    public string[] messages { get; set; }
    public bool succeeded { get; set; }
}
