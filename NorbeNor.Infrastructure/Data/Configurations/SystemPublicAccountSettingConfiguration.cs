/*
 * Configures the table of per-account setting values. Each row ties one public account to one
 * setting definition through two foreign keys, and holds the value in a bit, int or varchar
 * column. Both the account and the setting definition see these rows through their
 * SystemPublicAccountSetting collections.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps one public account's value for one setting definition, the public twin of
/// system_internal_account_setting.
/// </summary>
public class SystemPublicAccountSettingConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemPublicAccountSetting>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemPublicAccountSetting> entity)
    {
        entity.HasKey(e => e.SystemPublicAccountSettingId).HasName("PK_SYSTEM_PUBLIC_ACCOUNT_SETTING");

        entity.ToTable("system_public_account_setting");

        entity.Property(e => e.SystemPublicAccountSettingId).HasColumnName("system_public_account_setting_id");
        entity.Property(e => e.BitValue).HasColumnName("bit_value");
        entity.Property(e => e.FkSystemPublicAccountSettingPublicAccountId).HasColumnName("fk_system_public_account_setting__public_account_id");
        entity.Property(e => e.FkSystemPublicAccountSettingPublicAccountSystemSettingId).HasColumnName("fk_system_public_account_setting__public_account_system_setting_id");
        entity.Property(e => e.IntValue).HasColumnName("int_value");
        // The varchar value is limited to 50 non-Unicode characters here, while the system-wide
        // setting allows 500.
        entity.Property(e => e.VarcharValue).HasMaxLength(50).IsUnicode(false).HasColumnName("varchar_value");

        // Both links use ClientSetNull, so deleting an account or a setting definition through the
        // context clears the key on loaded rows and cascades nothing; rows that are not loaded are
        // left to the database constraint.
        entity.HasOne(d => d.FkSystemPublicAccountSettingPublicAccount).WithMany(p => p.SystemPublicAccountSetting)
            .HasForeignKey(d => d.FkSystemPublicAccountSettingPublicAccountId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_public_account_setting_fk0");

        entity.HasOne(d => d.FkSystemPublicAccountSettingPublicAccountSystemSetting).WithMany(p => p.SystemPublicAccountSetting)
            .HasForeignKey(d => d.FkSystemPublicAccountSettingPublicAccountSystemSettingId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_public_account_setting_fk1");
    }
}
