/*
 * Maps SystemValue onto the non-temporal table system_value, where each row belongs to one
 * category through system_value_fk0. A value carries three typed columns side by side, bit_value,
 * int_value and varchar_value, and this configuration adds no rule choosing which one holds data.
 * Names and the enabled flag mirror the category mapping.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations
{
    /// <summary>
    /// Entity configuration for SystemValue entity.
    /// Configures table mapping to system_value.
    /// </summary>
    public class SystemValueConfiguration : IEntityTypeConfiguration<SystemValue>
    {
        public void Configure(EntityTypeBuilder<SystemValue> entity)
        {
            entity.HasKey(e => e.SystemValueId)
                .HasName("pk_system_value_id");

            entity.ToTable("system_value");

            entity.Property(e => e.SystemValueId).HasColumnName("system_value_id");

            // bit_value and int_value get their SQL types from EF Core conventions for the CLR
            // types of BitValue and IntValue.
            entity.Property(e => e.BitValue).HasColumnName("bit_value");

            entity.Property(e => e.ExternalName)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("external_name");

            entity.Property(e => e.FkSystemValueSystemValueCategoryId)
                .HasColumnName("fk_system_value__system_value_category_id");

            entity.Property(e => e.IntValue).HasColumnName("int_value");

            entity.Property(e => e.InternalName)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("internal_name");

            entity.Property(e => e.IsValueEnabled).HasColumnName("is_value_enabled");

            entity.Property(e => e.TrackingId).HasColumnName("tracking_id");

            // varchar_value allows up to 100 single-byte characters, twice the limit on the name
            // columns.
            entity.Property(e => e.VarcharValue)
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("varchar_value");

            // The collection SystemValue on SystemValueCategory is the inverse side of this link,
            // and the default delete behavior applies.
            entity.HasOne(d => d.FkSystemValueSystemValueCategory)
                .WithMany(p => p.SystemValue)
                .HasForeignKey(d => d.FkSystemValueSystemValueCategoryId)
                .HasConstraintName("system_value_fk0");
        }
    }
}
