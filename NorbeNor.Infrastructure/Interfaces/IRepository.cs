/*
 * Generic CRUD contract keyed by an int id for entity classes; get, add and update can return
 * null.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Infrastructure.Interfaces;

public interface IRepository<T> where T : class, IEntity {
    Task<List<T>> GetAllAsync();
    Task<T?> GetAsync(int id);
    Task<T?> AddAsync(T entity);
    Task<T?> UpdateAsync(T entity);
    Task DeleteAsync(int id);
}
