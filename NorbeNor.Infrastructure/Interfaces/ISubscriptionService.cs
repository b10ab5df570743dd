/*
 * Subscription repository, plus listing every subscription of a subscriber.
 */
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Interfaces;

public interface ISubscriptionService : IRepository<Subscription> {
    Task<List<Subscription>> GetAllBySubscriberIdAsync(int subscriberId);
}
