/*
 * Maps the SystemTracking entity onto system_tracking as a SQL Server system-versioned temporal
 * table, so the database keeps each superseded row version in dbo.system_tracking_history. EF Core
 * calls Configure once while building the model. It sets the primary key name, the column names
 * and two relationships that link each tracking row to an internal account and to a public
 * account.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations
{
    /// <summary>
    /// Entity configuration for SystemTracking entity.
    /// Configures table mapping to system_tracking with temporal table support.
    /// </summary>
    public class SystemTrackingConfiguration : IEntityTypeConfiguration<SystemTracking>
    {
        public void Configure(EntityTypeBuilder<SystemTracking> entity)
        {
            entity.HasKey(e => e.SystemTrackingId)
                .HasName("pk_system_tracking");

            // valid_from and valid_to become shadow period properties with no member on
            // SystemTracking; SQL Server sets them on every insert and update, so application code
            // never writes them.
            entity.ToTable("system_tracking", tb => tb.IsTemporal(ttb =>
            {
                ttb.UseHistoryTable("system_tracking_history", "dbo");
                ttb.HasPeriodStart("valid_from").HasColumnName("valid_from");
                ttb.HasPeriodEnd("valid_to").HasColumnName("valid_to");
            }));

            entity.Property(e => e.SystemTrackingId).HasColumnName("system_tracking_id");

            entity.Property(e => e.FkSystemTrackingInternalAccountId)
                .HasColumnName("fk_system_tracking__internal_account_id");

            entity.Property(e => e.FkSystemTrackingPublicAccountId)
                .HasColumnName("fk_system_tracking__public_account_id");

            // Each account type exposes its own collection named SystemTracking. No OnDelete is
            // given, so EF Core's default delete behavior applies, chosen by whether each foreign
            // key property is nullable.
            entity.HasOne(d => d.FkSystemTrackingInternalAccount)
                .WithMany(p => p.SystemTracking)
                .HasForeignKey(d => d.FkSystemTrackingInternalAccountId)
                .HasConstraintName("system_tracking_fk0");

            entity.HasOne(d => d.FkSystemTrackingPublicAccount)
                .WithMany(p => p.SystemTracking)
                .HasForeignKey(d => d.FkSystemTrackingPublicAccountId)
                .HasConstraintName("system_tracking_fk1");
        }
    }
}
