/*
 * Election repository, plus a lookup filtered by a list of external election ids.
 */
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Interfaces;

public interface IElectionService : IRepository<Election>
{
    Task<List<Election>> GetAllAsync(List<string> externalElectionIds);
}
