/*
 * Maps the AlertTrigger entity onto the system-versioned table dbo.alert_trigger and sets its
 * snake_case columns and text limits. Earlier row versions go to dbo.alert_trigger_history.
 * AlertDataConfiguration links alert_data rows to this table through the constraint
 * alert_data_fk2.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

// AlertTrigger entity configuration
public class AlertTriggerConfiguration : IEntityTypeConfiguration<AlertTrigger>
{
    public void Configure(EntityTypeBuilder<AlertTrigger> entity)
    {
        entity.ToTable("alert_trigger", "dbo", tb => tb.IsTemporal(ttb =>
        {
            ttb.UseHistoryTable("alert_trigger_history", "dbo");
            ttb
                .HasPeriodStart("valid_from")
                .HasColumnName("valid_from");
            ttb
                .HasPeriodEnd("valid_to")
                .HasColumnName("valid_to");
        }));

        entity.Property(e => e.AlertTriggerId).HasColumnName("alert_trigger_id");

        entity.Property(e => e.ExternalTriggerName)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("external_trigger_name");

        entity.Property(e => e.FkAlertTriggerAccountOrgId).HasColumnName("fk_alert_trigger__account_org_id");

        // The database supplies 0 when an insert omits this column, the same as for the tracking
        // ids on alert_data and ballot_data.
        entity.Property(e => e.FkAlertTriggerTrackingId)
            .HasDefaultValueSql("((0))")
            .HasColumnName("fk_alert_trigger__tracking_id");

        // Both trigger names are required varchar(50) columns, so the database rejects a null or
        // longer value when it is saved.
        entity.Property(e => e.InternalTriggerName)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("internal_trigger_name");

        entity.Property(e => e.IsEnabled).HasColumnName("is_enabled");

        entity.Property(e => e.IsSubscribable).HasColumnName("is_subscribable");
    }
}
