/*
 * Maps a per-account setting value onto the system_internal_account_setting table through EF Core.
 * Each row points to an internal account and to a setting definition. It holds its value in one of
 * three typed columns: bit, int or varchar. Both links use ClientSetNull, so EF clears the keys of
 * tracked rows when a parent is deleted.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class SystemInternalAccountSettingConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemInternalAccountSetting>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemInternalAccountSetting> entity)
    {
        entity.HasKey(e => e.SystemInternalAccountSettingId).HasName("PK_SYSTEM_INTERNAL_ACCOUNT_SETTING");

        entity.ToTable("system_internal_account_setting");

        entity.Property(e => e.SystemInternalAccountSettingId).HasColumnName("system_internal_account_setting_id");
        // BitValue, IntValue and VarcharValue are separate columns for values of different types.
        // The mapping does not enforce which of them is filled.
        entity.Property(e => e.BitValue).HasColumnName("bit_value");
        entity.Property(e => e.FkSystemInternalAccountSettingInternalAccountId).HasColumnName("fk_system_internal_account_setting__internal_account_id");
        entity.Property(e => e.FkSystemInternalAccountSettingInternalAccountSystemSettingId).HasColumnName("fk_system_internal_account_setting__internal_account_system_setting_id");
        entity.Property(e => e.IntValue).HasColumnName("int_value");
        // IsUnicode(false) with a length of 50 makes this a varchar(50) column, so it holds at
        // most 50 characters.
        entity.Property(e => e.VarcharValue)
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("varchar_value");

        // The account link carries the constraint name fk1 and the setting link below carries fk0.
        // The names here must match the database exactly, whatever their order.
        entity.HasOne(d => d.FkSystemInternalAccountSettingInternalAccount).WithMany(p => p.SystemInternalAccountSetting)
            .HasForeignKey(d => d.FkSystemInternalAccountSettingInternalAccountId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_internal_account_setting_fk1");

        // ClientSetNull again: deleting a tracked setting definition nulls this key on its tracked
        // setting rows in memory, with no cascade on the database side.
        entity.HasOne(d => d.FkSystemInternalAccountSettingInternalAccountSystemSetting).WithMany(p => p.SystemInternalAccountSetting)
            .HasForeignKey(d => d.FkSystemInternalAccountSettingInternalAccountSystemSettingId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_internal_account_setting_fk0");
    }
}
