/*
 * Repository contract for BallotData that adds a bulk insert and a call that returns generated
 * notifications.
 */
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Interfaces;

public interface IBallotDataService : IRepository<BallotData> {
    Task AddManyAsync(IEnumerable<BallotData> data);
    Task<List<Notification>> GenerateNotificationsAsync();
}
