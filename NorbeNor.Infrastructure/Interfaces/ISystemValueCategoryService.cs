/*
 * Finds a value category by its internal name; the result is nullable.
 */
using NorbeNor.Domain.Models.SystemManagementApi;

namespace NorbeNor.Infrastructure.Interfaces;

public interface ISystemValueCategoryService {
    Task<ValueCategoryResponse?> GetByInternalNameAsync(string internalName);
}
