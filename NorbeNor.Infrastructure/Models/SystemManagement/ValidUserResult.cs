/*
 * Result wrapper whose Data is a single boolean, false by default.
 */
namespace NorbeNor.Infrastructure.Models.SystemManagement;

public class ValidUserResult
{
    public bool Data { get; set; } = false;
    public List<string> Messages { get; set; } = null!;
    public bool Succeeded { get; set; } = false;
}
