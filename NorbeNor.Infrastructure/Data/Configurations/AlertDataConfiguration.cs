/*
 * Maps the AlertData entity onto the SQL Server table dbo.alert_data, with snake_case column
 * names, a text limit and foreign keys to alert triggers, file imports and notifications. The
 * table is system-versioned, so SQL Server copies each earlier version of a row into
 * dbo.alert_data_history.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

// AlertData entity configuration
public class AlertDataConfiguration : IEntityTypeConfiguration<AlertData>
{
    public void Configure(EntityTypeBuilder<AlertData> entity)
    {
        // valid_from and valid_to are the period columns. EF Core maps them under those names, and
        // SQL Server sets their values, not the application.
        entity.ToTable("alert_data", "dbo", tb => tb.IsTemporal(ttb =>
        {
            ttb.UseHistoryTable("alert_data_history", "dbo");
            ttb
                .HasPeriodStart("valid_from")
                .HasColumnName("valid_from");
            ttb
                .HasPeriodEnd("valid_to")
                .HasColumnName("valid_to");
        }));

        entity.Property(e => e.AlertDataId).HasColumnName("alert_data_id");

        // Non-Unicode and capped at 50 characters, so SQL Server stores it as varchar(50).
        entity.Property(e => e.ExternalUniqueIdentifier)
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("external_unique_identifier");

        entity.Property(e => e.FkAlertDataAlertTriggerId).HasColumnName("fk_alert_data__alert_trigger_id");

        entity.Property(e => e.FkAlertDataFileImportId).HasColumnName("fk_alert_data__file_import_id");

        entity.Property(e => e.FkAlertDataNotificationId).HasColumnName("fk_alert_data__notification_id");

        // Mapped as a plain column, with no relationship configured for it in this method.
        entity.Property(e => e.FkAlertDataPublicAccountId).HasColumnName("fk_alert_data__public_account_id");

        // When an insert leaves this column out, the database writes 0. EF Core leaves it out when
        // the property still holds its CLR default.
        entity.Property(e => e.FkAlertDataTrackingId)
            .HasDefaultValueSql("((0))")
            .HasColumnName("fk_alert_data__tracking_id");

        entity.Property(e => e.IsDuplicate).HasColumnName("is_duplicate");

        // With ClientSetNull, deleting a tracked trigger makes EF Core null this key on the alert
        // rows it has loaded. The database constraint itself takes no action.
        entity.HasOne(d => d.FkAlertDataAlertTrigger)
            .WithMany(p => p.AlertData)
            .HasForeignKey(d => d.FkAlertDataAlertTriggerId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("alert_data_fk2");

        entity.HasOne(d => d.FkAlertDataFileImport)
            .WithMany(p => p.AlertData)
            .HasForeignKey(d => d.FkAlertDataFileImportId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("alert_data_fk1");

        // No delete behavior is set here, so EF Core chooses one by convention, based on whether
        // this foreign key is nullable.
        entity.HasOne(d => d.FkAlertDataNotification)
            .WithMany(p => p.AlertData)
            .HasForeignKey(d => d.FkAlertDataNotificationId)
            .HasConstraintName("alert_data_fk0");
    }
}
