/*
 * Maps NotificationTemplate onto dbo.notification_template, a system-versioned table whose older
 * row versions go to dbo.notification_template_history. Besides column names and varchar sizes,
 * Configure keeps the message text in two required columns, template_text and template_text_es. It
 * links each template to a ballot status and a notification type, and Notification rows point back
 * here through their template key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations
{
    public class NotificationTemplateConfiguration : IEntityTypeConfiguration<NotificationTemplate>
    {
        public void Configure(EntityTypeBuilder<NotificationTemplate> entity)
        {
            entity.HasKey(e => e.NotificationTemplateId)
                .HasName("PK_NOTIFICATION_TEMPLATE");

            entity.ToTable("notification_template", "dbo", tb => tb.IsTemporal(ttb =>
            {
                ttb.UseHistoryTable("notification_template_history", "dbo");
                ttb
                    .HasPeriodStart("valid_from")
                    .HasColumnName("valid_from");
                ttb
                    .HasPeriodEnd("valid_to")
                    .HasColumnName("valid_to");
            }));

            entity.Property(e => e.NotificationTemplateId).HasColumnName("notification_template_id");

            entity.Property(e => e.Description)
                .HasMaxLength(150)
                .IsUnicode(false)
                .HasColumnName("description");

            // The alert trigger and account org ids are mapped only as columns here; this method
            // calls HasOne for neither of them.
            entity.Property(e => e.FkNotificationTemplateAlertTriggerId)
                .HasColumnName("fk_notification_template__alert_trigger_id");

            entity.Property(e => e.FkNotificationTemplateBallotStatusId)
                .HasColumnName("fk_notification_template__ballot_status_id");

            entity.Property(e => e.FkNotificationTemplateNotificationTypeId).HasColumnName("fk_notification_template__notification_type_id");

            // As in the other tables, the server supplies 0 for this tracking id when EF omits it
            // from an INSERT because the property holds its CLR default.
            entity.Property(e => e.FkNotificationTemplateTrackingId)
                .HasDefaultValueSql("((0))")
                .HasColumnName("fk_notification_template__tracking_id");

            // The column name keeps the spelling "notificiation" of the stored table.
            entity.Property(e => e.FkNotificationTemplateAccountOrgId).HasColumnName("fk_notificiation_template__account_org_id");

            entity.Property(e => e.IsEnabled).HasColumnName("is_enabled");

            // Name is NOT NULL varchar(50) with a database default, so when Name is null on insert
            // EF leaves the column out, the server's default fills it, and the NOT NULL rule still
            // holds.
            entity.Property(e => e.Name)
                .IsRequired()
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasDefaultValueSql("('')")
                .HasColumnName("name");

            entity.Property(e => e.TemplateText)
                .IsRequired()
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("template_text");

            entity.Property(e => e.TemplateTextES)
                .IsRequired()
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("template_text_es");

            entity.HasOne(d => d.FkNotificationTemplateBallotStatus).WithMany(p => p.NotificationTemplate)
                .HasForeignKey(d => d.FkNotificationTemplateBallotStatusId)
                .HasConstraintName("notification_template_fk1");

            // ClientSetNull means deleting a NotificationType through EF nulls the key on the
            // templates EF is tracking. The database does not cascade, so templates outside the
            // context that still reference the type block the delete.
            entity.HasOne(d => d.FkNotificationTemplateNotificationType).WithMany(p => p.NotificationTemplate)
                .HasForeignKey(d => d.FkNotificationTemplateNotificationTypeId)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("notification_template_fk0");
        }
    }
}
