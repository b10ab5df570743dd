/*
 * Result wrapper carrying one SystemSetting entity with a success flag and messages.
 */
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Models.SystemManagement;

public class NorbeNorLinkResult
{
    public SystemSetting Data { get; set; } = null!;
    public List<string> Messages { get; set; } = null!;
    public bool Succeeded { get; set; } = false;
}
