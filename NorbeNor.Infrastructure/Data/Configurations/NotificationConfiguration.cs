/*
 * Maps the Notification entity onto the SQL Server table dbo.notification through EF Core's fluent
 * API. Configure sets the key, column names, string sizes and date types. It makes the table
 * system-versioned with a history table and wires five foreign keys: alert trigger, ballot status,
 * election, template and subscriber, each principal exposing a Notification collection. These
 * settings take effect once this class is applied to the model builder, and both migrations and
 * queries read the resulting model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations
{
    public class NotificationConfiguration : IEntityTypeConfiguration<Notification>
    {
        public void Configure(EntityTypeBuilder<Notification> entity)
        {
            entity.HasKey(e => e.NotificationId)
                .HasName("PK_NOTIFICATION");

            // IsTemporal turns on SQL Server system versioning: every update or delete copies the
            // old row into dbo.notification_history, and the server fills valid_from and valid_to
            // itself, so application code never sets them.
            entity.ToTable("notification", "dbo", tb => tb.IsTemporal(ttb =>
            {
                ttb.UseHistoryTable("notification_history", "dbo");
                ttb
                    .HasPeriodStart("valid_from")
                    .HasColumnName("valid_from");
                ttb
                    .HasPeriodEnd("valid_to")
                    .HasColumnName("valid_to");
            }));

            entity.Property(e => e.NotificationId).HasColumnName("notification_id");

            entity.Property(e => e.CallDestination).HasColumnName("call_destination");

            // IsUnicode(false) with HasMaxLength(100) gives a varchar(100) column, and the same
            // varchar pattern is used below for the destinations, identifiers and message.
            entity.Property(e => e.CallExternalTrackingId)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("call_external_tracking_id");

            // The SQL Server datetime type keeps time only to about 3 ms and only from year 1753
            // on, so finer ticks are rounded on save and DateTime.MinValue cannot be stored.
            entity.Property(e => e.DatetimeQueued)
                .HasColumnType("datetime")
                .HasColumnName("datetime_queued")
                .IsUtcDateTime();

            entity.Property(e => e.DatetimeScheduledSend)
                .HasColumnType("datetime")
                .HasColumnName("datetime_scheduled_send")
                .IsUtcDateTime();

            entity.Property(e => e.DatetimeSent)
                .HasColumnType("datetime")
                .HasColumnName("datetime_sent");

            entity.Property(e => e.EmailDestination)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("email_destination");

            entity.Property(e => e.EmailExternalTrackingId)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("email_external_tracking_id");

            entity.Property(e => e.ExternalBallotId)
                .HasMaxLength(25)
                .IsUnicode(false)
                .HasColumnName("external_ballot_id");

            entity.Property(e => e.ExternalUniqueIdentifier)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("external_unique_identifier");

            entity.Property(e => e.FkNotificationAlertTriggerId).HasColumnName("fk_notification__alert_trigger_id");

            entity.Property(e => e.FkNotificationBallotStatusId).HasColumnName("fk_notification__ballot_status_id");

            entity.Property(e => e.FkNotificationElectionId).HasColumnName("fk_notification__election_id");

            entity.Property(e => e.FkNotificationNotificationTemplateId).HasColumnName("fk_notification__notification_template_id");

            entity.Property(e => e.FkNotificationSubscriberId).HasColumnName("fk_notification__subscriber_id");

            // The database default of 0 applies when EF leaves this column out of an INSERT, which
            // it does while the property still holds its CLR default; a new Notification with the
            // tracking id unset gets 0 from the server.
            entity.Property(e => e.FkNotificationTrackingId)
                .HasDefaultValueSql("((0))")
                .HasColumnName("fk_notification__tracking_id");

            entity.Property(e => e.IsCallFailed).HasColumnName("is_call_failed");

            entity.Property(e => e.IsEmailFailed).HasColumnName("is_email_failed");

            entity.Property(e => e.IsTextFailed).HasColumnName("is_text_failed");

            entity.Property(e => e.Message)
                .IsRequired()
                .HasMaxLength(500)
                .IsUnicode(false)
                .HasColumnName("message");

            entity.Property(e => e.TextDestination).HasColumnName("text_destination");

            entity.Property(e => e.TextExternalTrackingId)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("text_external_tracking_id");

            entity.HasOne(d => d.FkNotificationAlertTrigger).WithMany(p => p.Notification)
                .HasForeignKey(d => d.FkNotificationAlertTriggerId)
                .HasConstraintName("FK_notification_alert_trigger");

            entity.HasOne(d => d.FkNotificationBallotStatus).WithMany(p => p.Notification)
                .HasForeignKey(d => d.FkNotificationBallotStatusId)
                .HasConstraintName("FK_notification_ballot_status");

            entity.HasOne(d => d.FkNotificationElection).WithMany(p => p.Notification)
                .HasForeignKey(d => d.FkNotificationElectionId)
                .HasConstraintName("FK_notification_election");

            entity.HasOne(d => d.FkNotificationNotificationTemplate).WithMany(p => p.Notification)
                .HasForeignKey(d => d.FkNotificationNotificationTemplateId)
                .HasConstraintName("FK_notification_template");

            // ClientSetNull gives the constraint no database cascade. Deleting a Subscriber
            // through EF sets FkNotificationSubscriberId to null on the notifications EF is
            // tracking. Untracked rows that still reference the subscriber make the delete fail at
            // the database.
            entity.HasOne(d => d.FkNotificationSubscriber).WithMany(p => p.Notification)
                .HasForeignKey(d => d.FkNotificationSubscriberId)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("FK_notification_subscriber");
        }
    }
}
