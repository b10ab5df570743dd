/*
 * Subscriber repository with lookups by public account id and by registrant id.
 */
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Interfaces;

public interface ISubscriberService : IRepository<Subscriber>
{
    /// <summary>
    /// Synchronous, unlike the other members; maps a list of public accounts to their subscribers.
    /// </summary>
    List<Subscriber> GetAllByPublicAccountList(List<PublicAccount> pubAccts);

    Task<Subscriber> GetByPublicAccountIdAsync(int id);
    Task<Subscriber> GetByRegistrantIdAsync(int id);
}
