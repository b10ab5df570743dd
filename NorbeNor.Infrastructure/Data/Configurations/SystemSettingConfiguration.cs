/*
 * Configures the system-wide setting table: internal and external names, the owning system, the
 * value held in an int, a 500-character varchar or a bit column, an enabled flag, and validity
 * columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the system-wide settings; the value sits in one of the three value columns.
/// </summary>
public class SystemSettingConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemSetting>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemSetting> entity)
    {
        entity.HasKey(e => e.SystemSettingId).HasName("PK_SYSTEM_SETTING");

        entity.ToTable("system_setting");

        entity.Property(e => e.SystemSettingId).HasColumnName("system_setting_id");
        entity.Property(e => e.InternalName).HasMaxLength(50).IsUnicode(false).HasColumnName("internal_name");
        entity.Property(e => e.ExternalName).HasMaxLength(50).IsUnicode(false).HasColumnName("external_name");
        entity.Property(e => e.FkSystemSettingSystemId).HasColumnName("fk_system_setting__system_id");
        entity.Property(e => e.IntValue).HasColumnName("int_value");
        entity.Property(e => e.VarcharValue).HasMaxLength(500).IsUnicode(false).HasColumnName("varchar_value");
        entity.Property(e => e.BitValue).HasColumnName("bit_value");
        // This flag is a separate column from BitValue, so a setting whose value is a bit still
        // has its own on/off switch.
        entity.Property(e => e.IsSettingEnabled).HasColumnName("is_setting_enabled");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");
        entity.Property(e => e.ValidFrom).HasColumnName("valid_from");
        entity.Property(e => e.ValidTo).HasColumnName("valid_to");

        // With ClientSetNull, deleting a system through the context sets this key to null on
        // loaded settings rather than deleting them.
        entity.HasOne(d => d.FkSystemSettingSystem).WithMany(p => p.SystemSetting)
            .HasForeignKey(d => d.FkSystemSettingSystemId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_setting_fk0");
    }
}
