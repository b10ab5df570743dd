using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Common;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services
{
    /// <summary>
    /// Subscriber data access. A single fetch also loads the subscriber's notifications and
    /// subscriptions.
    /// </summary>
    public class SubscriberService : ServiceBase<Subscriber>, ISubscriberService
    {
        public SubscriberService(NorbeNorContext context) : base(context, context.Subscriber) { }


        protected override IQueryable<Subscriber> IdQuery(int id) =>
            DbContext.Subscriber.Where(x => x.SubscriberId == id);

        protected override async Task PostGetAsync(Subscriber subscriber)
        {
            // Both collections load with separate queries after the subscriber is fetched, rather
            // than in the first query.
            await DbContext.Entry(subscriber).Collection(c => c.Notification).LoadAsync();
            await DbContext.Entry(subscriber).Collection(c => c.Subscription).LoadAsync();
            await base.PostGetAsync(subscriber);
        }

        /**
        *  NOTE: Due to the circuler nature of user and pubAccount, we can't inlcude the user because we can't get pubAccount since
        *  we don't know the user
        */
        public async Task<Subscriber> GetByPublicAccountIdAsync(int id)
        {
            // FirstOrDefault takes the first match if several subscribers share the account id.
            var subscriber = await DbContext.Subscriber
               .FirstOrDefaultAsync(x => x.FkSubscriberIdPublicAccountId == id);
            if (subscriber is not null)
            {
                await PostGetAsync(subscriber);
            }
            return subscriber;
        }

        /// <summary>
        /// Same as the account lookup, but keyed on the registrant id; related collections are
        /// loaded only when a match is found.
        /// </summary>
        public async Task<Subscriber> GetByRegistrantIdAsync(int id)
        {
            var subscriber = await DbContext.Subscriber
               .FirstOrDefaultAsync(x => x.FkSubscriberIdRegistrantId == id);
            if (subscriber is not null)
            {
                await PostGetAsync(subscriber);
            }
            return subscriber;
        }



        /// <summary>
        /// The list is held in memory, so this join runs on the client and may read the whole
        /// subscriber table before matching. A subscriber is returned only when both the account id
        /// and the registrant id match one of the given accounts.
        /// </summary>
        public List<Subscriber> GetAllByPublicAccountList(List<PublicAccount> pubAccts)
        {
            // Inner Join: match the Subscriber rows to the PubAccts on PubAcctId and RegistrantId
            var query = pubAccts
                .Join(DbContext.Subscriber,
                pubAcct => new { AccountId = pubAcct.PublicAccountId, RegistrantId = pubAcct.FkPublicAccountRegistrantId },
                subscriber => new { AccountId = subscriber.FkSubscriberIdPublicAccountId, RegistrantId = subscriber.FkSubscriberIdRegistrantId },
                (pubAcct, subscriber) => subscriber  // Select the subscriber part from the result
                );

            return query.ToList();
        }
    }
}
