/*
 * Maps Subscriber onto the temporal table dbo.subscriber, with old row versions kept in
 * dbo.subscriber_history. A subscriber row holds its key, a public account id, a registrant id and
 * a tracking id. Notifications point at it through their subscriber key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations
{
    public class SubscriberConfiguration : IEntityTypeConfiguration<Subscriber>
    {
        public void Configure(EntityTypeBuilder<Subscriber> entity)
        {
            entity.HasKey(e => e.SubscriberId)
                .HasName("PK_SUBSCRIBER");

            entity.ToTable("subscriber", "dbo", tb => tb.IsTemporal(ttb =>
            {
                ttb.UseHistoryTable("subscriber_history", "dbo");
                ttb
                    .HasPeriodStart("valid_from")
                    .HasColumnName("valid_from");
                ttb
                    .HasPeriodEnd("valid_to")
                    .HasColumnName("valid_to");
            }));

            // Named indexes on the public account id and the registrant id support finding a
            // subscriber by either id, and the names given here are the ones migrations create.
            entity.HasIndex(e => e.FkSubscriberIdPublicAccountId, "IX_subscriber_fk_subscriber_id__public_account_id");

            entity.HasIndex(e => e.FkSubscriberIdRegistrantId, "IX_subscriber_fk_subscriber_id__registrant_id");

            entity.Property(e => e.SubscriberId).HasColumnName("subscriber_id");

            entity.Property(e => e.FkSubscriberIdPublicAccountId).HasColumnName("fk_subscriber_id__public_account_id");

            entity.Property(e => e.FkSubscriberIdRegistrantId).HasColumnName("fk_subscriber_id__registrant_id");

            // A database default of 0 applies when the tracking id is left at its CLR default on
            // insert, since EF then omits the column.
            entity.Property(e => e.FkSubscriberTrackingId)
                .HasDefaultValueSql("((0))")
                .HasColumnName("fk_subscriber__tracking_id");
        }
    }
}
