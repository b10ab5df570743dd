/*
 * Result wrapper for one system setting. SystemSettingItem carries the setting's id, internal and
 * external names, owning system and string value. Value defaults to null.
 */
namespace NorbeNor.Infrastructure.Models.SystemManagement;

public class SystemSettingItemResult
{
    public SystemSettingItem Data { get; set; } = null!;
    public List<string> Messages { get; set; } = null!;
    public bool Succeeded { get; set; } = false;

    public class SystemSettingItem
    {
        public int Id { get; set; } = 0;
        public string InternalName { get; set; } = null!;
        public string? ExternalName { get; set; } = null;
        public int SystemId { get; set; } = 0;
        public string? Value { get; set; } = null;
    }
}
