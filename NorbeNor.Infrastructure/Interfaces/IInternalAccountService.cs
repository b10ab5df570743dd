/*
 * Contract for internal account data. It returns user details, menu items and permissions by user
 * id, returns secrets, and finds an account by login. Unlike most of these interfaces, it does not
 * extend IRepository.
 */
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Models.SystemManagement;
using static NorbeNor.Infrastructure.Models.SystemManagement.GetInternalUserResult;

namespace NorbeNor.Infrastructure.Interfaces;

public interface IInternalAccountService {
    Task<InternalUserResult> GetInternalUserAsync(int id);

    Task<SecretResponse> GetSecretAsync(string secret);

    Task<GetMenuItemResult> GetMenuItemsAsync(int userId);

    Task<InternalAccount> GetByLoginAsync(string login);

    Task<PermissionsResponse> GetPermissionsAsync(int userId);
}
