/*
 * Maps NotificationType onto the temporal table dbo.notification_type, with history kept in
 * dbo.notification_type_history. Each type gets a required internal name and a required external
 * name, each at most 50 non-Unicode characters. Templates reference these rows through their
 * notification type key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations
{
    public class NotificationTypeConfiguration : IEntityTypeConfiguration<NotificationType>
    {
        public void Configure(EntityTypeBuilder<NotificationType> entity)
        {
            entity.HasKey(e => e.NotificationTypeId)
                .HasName("PK_NOTIFICATION_TYPE");

            entity.ToTable("notification_type", "dbo", tb => tb.IsTemporal(ttb =>
            {
                ttb.UseHistoryTable("notification_type_history", "dbo");
                ttb
                    .HasPeriodStart("valid_from")
                    .HasColumnName("valid_from");
                ttb
                    .HasPeriodEnd("valid_to")
                    .HasColumnName("valid_to");
            }));

            entity.Property(e => e.NotificationTypeId).HasColumnName("notification_type_id");

            // Both names are NOT NULL varchar(50), so saving a type with a null name is rejected
            // by the database.
            entity.Property(e => e.ExternalName)
                .IsRequired()
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("external_name");

            // The server supplies 0 here when EF omits the tracking id from an INSERT because the
            // property still holds its CLR default.
            entity.Property(e => e.FkNotificationTypeTrackingId)
                .HasDefaultValueSql("((0))")
                .HasColumnName("fk_notification_type__tracking_id");

            entity.Property(e => e.InternalName)
                .IsRequired()
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("internal_name");
        }
    }
}
