/*
 * Entity Framework Core mapping of internal_account_system_setting, the definitions of settings
 * internal accounts may hold. Each has internal and external names, a system, a value type, flags
 * for enabled and user-editable, and validity bounds.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the setting definitions that internal accounts may hold values for.
/// </summary>
public class InternalAccountSystemSettingConfiguration : IEntityTypeConfiguration<Domain.Entities.InternalAccountSystemSetting>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.InternalAccountSystemSetting> entity)
    {
        // The named key fixes the primary key constraint name.
        entity.HasKey(e => e.InternalAccountSystemSettingId).HasName("PK_INTERNAL_ACCOUNT_SYSTEM_SETTING");

        entity.ToTable("internal_account_system_setting");

        entity.Property(e => e.InternalAccountSystemSettingId).HasColumnName("internal_account_system_setting_id");
        // Internal and external names are each non-Unicode and capped at 50 characters.
        entity.Property(e => e.InternalName).HasMaxLength(50).IsUnicode(false).HasColumnName("internal_name");
        entity.Property(e => e.ExternalName).HasMaxLength(50).IsUnicode(false).HasColumnName("external_name");
        entity.Property(e => e.FkInternalAccountSystemSettingSystemId).HasColumnName("fk_internal_account_system_setting__system_id");
        // The value type decides which kind of value the setting stores.
        entity.Property(e => e.FkInternalAccountSystemSettingSystemValueTypeId).HasColumnName("fk_internal_account_system_setting__system_value_type_id");
        entity.Property(e => e.IsSettingEnabled).HasColumnName("is_setting_enabled");
        entity.Property(e => e.IsSettingUserEditable).HasColumnName("is_setting_user_editable");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");
        entity.Property(e => e.ModifiedDate).HasColumnType("datetime").HasColumnName("modified_date");
        // ValidFrom and ValidTo are plain columns with no temporal setup.
        entity.Property(e => e.ValidFrom).HasColumnName("valid_from");
        entity.Property(e => e.ValidTo).HasColumnName("valid_to");

        // With ClientSetNull, deleting the system nulls this key on tracked settings only; the
        // constraint takes no delete action.
        entity.HasOne(d => d.FkInternalAccountSystemSettingSystem).WithMany(p => p.InternalAccountSystemSetting)
            .HasForeignKey(d => d.FkInternalAccountSystemSettingSystemId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("internal_account_system_setting_fk0");

        // No OnDelete is given, so EF's default depends on whether the value type key is required.
        entity.HasOne(d => d.FkInternalAccountSystemSettingSystemValueType).WithMany(p => p.InternalAccountSystemSetting)
            .HasForeignKey(d => d.FkInternalAccountSystemSettingSystemValueTypeId)
            .HasConstraintName("internal_account_system_setting_fk1");
    }
}
