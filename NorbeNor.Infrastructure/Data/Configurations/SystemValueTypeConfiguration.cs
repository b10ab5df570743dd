/*
 * Maps SystemValueType, a lookup that SystemValueCategory references through
 * system_value_category_fk1, onto the non-temporal table system_value_type. No relationship is
 * declared here because that link is configured from the category side.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations
{
    /// <summary>
    /// Entity configuration for SystemValueType entity.
    /// Configures table mapping to system_value_type.
    /// </summary>
    public class SystemValueTypeConfiguration : IEntityTypeConfiguration<SystemValueType>
    {
        public void Configure(EntityTypeBuilder<SystemValueType> entity)
        {
            entity.HasKey(e => e.SystemValueTypeId)
                .HasName("pk_system_value_type_id");

            entity.ToTable("system_value_type");

            entity.Property(e => e.SystemValueTypeId).HasColumnName("system_value_type_id");

            // Both names are NOT NULL varchar(50), unlike the optional names on categories and
            // values, so a type row cannot be saved without them.
            entity.Property(e => e.ExternalName)
                .IsRequired()
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("external_name");

            entity.Property(e => e.InternalName)
                .IsRequired()
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("internal_name");
        }
    }
}
