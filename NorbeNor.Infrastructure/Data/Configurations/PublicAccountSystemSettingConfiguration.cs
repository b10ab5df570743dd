/*
 * Entity Framework Core mapping of public_account_system_setting, the setting definitions public
 * accounts hold values for. It has internal and external names, a system, a value type, enabled
 * and user-editable flags, and validity bounds.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the setting definitions that public accounts may hold values for.
/// </summary>
public class PublicAccountSystemSettingConfiguration : IEntityTypeConfiguration<Domain.Entities.PublicAccountSystemSetting>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.PublicAccountSystemSetting> entity)
    {
        // The named key fixes the primary key constraint name.
        entity.HasKey(e => e.PublicAccountSystemSettingId).HasName("PK_PUBLIC_ACCOUNT_SYSTEM_SETTING");

        entity.ToTable("public_account_system_setting");

        entity.Property(e => e.PublicAccountSystemSettingId).HasColumnName("public_account_system_setting_id");
        // The internal name is the key that account-setting readers match on, such as
        // "phone_number". It is non-Unicode and capped at 50 characters.
        entity.Property(e => e.InternalName).HasMaxLength(50).IsUnicode(false).HasColumnName("internal_name");
        entity.Property(e => e.ExternalName).HasMaxLength(50).IsUnicode(false).HasColumnName("external_name");
        entity.Property(e => e.FkPublicAccountSystemSettingSystemId).HasColumnName("fk_public_account_system_setting__system_id");
        // The value type decides which value column a setting uses.
        entity.Property(e => e.FkPublicAccountSystemSettingSystemValueTypeId).HasColumnName("fk_public_account_system_setting__system_value_type_id");
        entity.Property(e => e.IsSettingEnabled).HasColumnName("is_setting_enabled");
        entity.Property(e => e.IsSettingUserEditable).HasColumnName("is_setting_user_editable");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");
        entity.Property(e => e.ModifiedDate).HasColumnType("datetime").HasColumnName("modified_date");
        // ValidFrom and ValidTo are plain columns with no temporal-table setup.
        entity.Property(e => e.ValidFrom).HasColumnName("valid_from");
        entity.Property(e => e.ValidTo).HasColumnName("valid_to");

        // With ClientSetNull, deleting the system nulls this key on tracked settings only; the
        // constraint takes no delete action.
        entity.HasOne(d => d.FkPublicAccountSystemSettingSystem).WithMany(p => p.PublicAccountSystemSetting)
            .HasForeignKey(d => d.FkPublicAccountSystemSettingSystemId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("public_account_system_setting_fk0");

        // No OnDelete is given, so EF chooses cascade or client-side set-null by whether this key
        // is required.
        entity.HasOne(d => d.FkPublicAccountSystemSettingSystemValueType).WithMany(p => p.PublicAccountSystemSetting)
            .HasForeignKey(d => d.FkPublicAccountSystemSettingSystemValueTypeId)
            .HasConstraintName("public_account_system_setting_fk1");
    }
}
