/*
 * Lists the system values that belong to one category id.
 */
using NorbeNor.Domain.Models.SystemManagementApi;

namespace NorbeNor.Infrastructure.Interfaces;

public interface ISystemValueService {
    Task<List<SystemValue>> GetAllByCategoryIdAsync(int id);
}
