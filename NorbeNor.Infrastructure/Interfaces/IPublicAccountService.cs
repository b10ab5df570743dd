/*
 * Read-only lookups for public accounts, by id, by login, by subscriber or registrant id, and by a
 * set of voter ids.
 */
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Interfaces;

public interface IPublicAccountService
{
    Task<List<PublicAccount>> GetAllAsync(int?[] voterIds);

    /// <summary>
    /// Paged search over accounts and their subscribers; by default the search term is empty, the
    /// organisation id is -1, pages hold 10 items, and the first page is returned.
    /// </summary>
    Task<IEnumerable<PublicAccount>> GetAllWithSubscribersAsync(
        string? searchTerm = "",
        int accountOrgId = -1,
        int pageSize = 10,
        int page = 1
    );

    Task<PublicAccount> GetByIdAsync(int id);

    Task<PublicAccount> GetBySubscriberIdAsync(int subscriberId);

    Task<PublicAccount> GetByLoginAsync(string login);
    Task<PublicAccount> GetByRegistrantIdAsync(int registrantId);
}
