/*
 * Result wrapper carrying a GetSystemResponse, a success flag and messages.
 */
namespace NorbeNor.Infrastructure.Models.SystemManagement;

public class SystemResult
{
    public GetSystemResponse Data { get; set; } = null!;
    public List<string> Messages { get; set; } = null!;
    public bool Succeeded { get; set; } = false;
}
