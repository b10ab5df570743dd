/*
 * Basic system record: id, required name, and optional public name and time zone.
 */
namespace NorbeNor.Infrastructure.Models.SystemManagement;

public class GetSystemResponse
{
    public int Id { get; set; } = 0;
    public string Name { get; set; } = null!;
    public string? PublicName { get; set; } = null;
    public string? TimeZone { get; set; } = null;
}
