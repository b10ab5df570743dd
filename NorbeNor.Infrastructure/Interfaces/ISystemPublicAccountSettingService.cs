/*
 * Reads and writes per-account public settings through its own members instead of IRepository.
 */
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Infrastructure.Interfaces;

public interface ISystemPublicAccountSettingService {
    Task<SystemPublicAccountSetting> GetAsync(int id);
    Task<List<SystemPublicAccountSettingWithNames>> GetAllWithNamesByPublicAccountIdAsync(int id);
    /// <summary>
    /// Lists the settings for one setting id; value is optional and defaults to an empty string.
    /// </summary>
    Task<List<SystemPublicAccountSetting>> GetAllWithNamesByPublicAccountSystemSettingIdAsync(int id, string? value = "");
    /// <summary>
    /// Add and update report their outcome as a bool.
    /// </summary>
    Task<bool> AddAsync(SystemPublicAccountSetting obj);

    Task<bool> UpdateAsync(SystemPublicAccountSetting obj);
}
