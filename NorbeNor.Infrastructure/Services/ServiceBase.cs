/*
 * Generic EF Core repository. Derived services specialise it by supplying IdQuery, which finds one
 * entity by key, and optionally PostGetAsync, a hook that runs after a single entity is read. Add,
 * Update and Delete each call SaveChangesAsync on the shared context straight away.
 */
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Common;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services
{
    public abstract class ServiceBase<T> : IRepository<T> where T : class, IEntity
    {
        protected NorbeNorContext DbContext { get; }

        protected DbSet<T> DbSet { get; }

        public ServiceBase(NorbeNorContext context, DbSet<T> dbSet)
        {
            this.DbContext = context;
            this.DbSet = dbSet;
        }

        /// <summary>
        /// Must match at most one row, because GetAsync uses SingleOrDefaultAsync and throws on
        /// several matches.
        /// </summary>
        protected abstract IQueryable<T> IdQuery(int id);

        /// <summary>
        /// Does nothing by default; overrides can load related collections on the entity that
        /// GetAsync returns.
        /// </summary>
        protected virtual Task PostGetAsync(T entity) => Task.CompletedTask;


        /// <summary>
        /// Returns the whole set without running PostGetAsync.
        /// </summary>
        public virtual Task<List<T>> GetAllAsync() => DbSet.ToListAsync();

        public virtual async Task<T> GetAsync(int id)
        {
            T entity = await IdQuery(id).SingleOrDefaultAsync();
            if (entity is not null)
            {
                await PostGetAsync(entity);
            }

            return entity;
        }


        public async Task<T> AddAsync(T obj)
        {
            await DbSet.AddAsync(obj);
            await DbContext.SaveChangesAsync();
            return obj;
        }

        public virtual async Task<T> UpdateAsync(T obj)
        {
            DbSet.Update(obj);
            await DbContext.SaveChangesAsync();
            return obj;
        }

        public async Task DeleteAsync(int id)
        {
            // A missing id is ignored without error; FirstOrDefault deletes only the first match.
            T obj = await IdQuery(id).FirstOrDefaultAsync();
            if (obj is not null)
            {
                DbSet.Remove(obj);
                await DbContext.SaveChangesAsync();
            }
        }
    }
}
