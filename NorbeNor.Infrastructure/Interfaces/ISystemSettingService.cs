/*
 * Reads system settings by internal name, one at a time or all together as one object.
 */
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;

namespace NorbeNor.Infrastructure.Interfaces;

public interface ISystemSettingService {
    Task<SystemSetting?> GetAsync(string internalName);
    Task<SystemSettings> GetAllBySystemInternalNameAsObjAsync(string internalName);
}
