/*
 * Maps the Subscription entity onto the dbo.subscription table with EF Core's fluent API. It sets
 * snake_case column names, SQL defaults for the tracking id and the two send flags, and the
 * required link from each subscription to its subscriber. The table is temporal, so SQL Server
 * keeps earlier row versions in a separate history table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class SubscriptionConfiguration : IEntityTypeConfiguration<Subscription> {
    public void Configure(EntityTypeBuilder<Subscription> entity) {
        entity.HasKey(e => e.SubscriptionId).HasName("PK_SUBSCRIPTION");

        // IsTemporal makes the table system-versioned: every update or delete copies the prior row
        // into dbo.subscription_history.
        entity.ToTable(
            "subscription",
            "dbo",
            tb => tb.IsTemporal(ttb => {
                ttb.UseHistoryTable(
                    "subscription_history",
                    "dbo"
                );
                // The period start and end are shadow properties with no entity member, so they
                // are named here and mapped to their columns.
                ttb.HasPeriodStart("valid_from").HasColumnName("valid_from");
                ttb.HasPeriodEnd("valid_to").HasColumnName("valid_to");
            })
        );

        entity.Property(e => e.SubscriptionId).HasColumnName("subscription_id");
        entity.Property(e => e.FkSubscriptionNotificationTypeId).HasColumnName("fk_subscription__notification_type_id");
        entity.Property(e => e.FkSubscriptionSubscriberId).HasColumnName("fk_subscription__subscriber_id");
        // EF Core leaves a column with a SQL default out of the INSERT when the property holds its
        // CLR default, so the database value then applies.
        entity.Property(e => e.FkSubscriptionTrackingId)
            .HasDefaultValueSql("((0))")
            .HasColumnName("fk_subscription__tracking_id");
        entity.Property(e => e.IsCallPhone).HasColumnName("is_call_phone");
        entity.Property(e => e.IsSendEmail)
            .IsRequired()
            .HasDefaultValueSql("('0')")
            .HasColumnName("is_send_email");
        entity.Property(e => e.IsSendText)
            .IsRequired()
            .HasDefaultValueSql("('0')")
            .HasColumnName("is_send_text");

        // ClientSetNull adds no database cascade; EF nulls the foreign key only on tracked
        // subscriptions when their subscriber is deleted.
        entity.HasOne(d => d.FkSubscriptionSubscriber).WithMany(p => p.Subscription)
            .HasForeignKey(d => d.FkSubscriptionSubscriberId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("subscription_fk0");
    }
}
