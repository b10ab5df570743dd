/*
 * Repository for Subscription rows built on ServiceBase, with lookups by subscriber and by public
 * account.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services
{
    public class SubscriptionService : ServiceBase<Subscription>, ISubscriptionService
    {
        public SubscriptionService(NorbeNorContext context) : base(context, context.Subscription) { }


        /// <summary>
        /// Used by the inherited GetAsync and DeleteAsync; with no PostGetAsync override, no
        /// related data is loaded.
        /// </summary>
        protected override IQueryable<Subscription> IdQuery(int id) =>
            DbContext.Subscription.Where(x => x.SubscriptionId == id);

        public Task<List<Subscription>> GetAllBySubscriberIdAsync(int subscriberId) =>
            DbContext.Subscription.Where(x => x.FkSubscriptionSubscriberId == subscriberId).ToListAsync();

        public Task<List<Subscription>> GetAllByPublicAccountIdAsync(int publicAccountId)
        {
            // Joins each subscription to its subscriber and keeps those whose subscriber belongs
            // to the given public account; subscriptions of every subscriber on that account are
            // returned together.
            var query = from s in DbContext.Subscription
                        join su in DbContext.Subscriber on s.FkSubscriptionSubscriberId equals su.SubscriberId
                        where su.FkSubscriberIdPublicAccountId == publicAccountId
                        select s;

            return query.ToListAsync();
        }
    }
}
