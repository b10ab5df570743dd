/*
 * Maps SystemValueCategory onto the plain, non-temporal table system_value_category, so no history
 * of changes is kept. Each category points to one system and one value type, and SystemValue rows
 * point back to it. Configure sets the key, varchar name columns, an enabled flag and the two
 * foreign keys, all during model building.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations
{
    /// <summary>
    /// Entity configuration for SystemValueCategory entity.
    /// Configures table mapping to system_value_category.
    /// </summary>
    public class SystemValueCategoryConfiguration : IEntityTypeConfiguration<SystemValueCategory>
    {
        public void Configure(EntityTypeBuilder<SystemValueCategory> entity)
        {
            entity.HasKey(e => e.SystemValueCategoryId)
                .HasName("pk_system_value_category_id");

            entity.ToTable("system_value_category");

            entity.Property(e => e.SystemValueCategoryId).HasColumnName("system_value_category_id");

            // Names are capped at 50 single-byte varchar characters; SQL Server rejects longer
            // values when the row is saved.
            entity.Property(e => e.ExternalName)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("external_name");

            entity.Property(e => e.FkSystemValueCategorySystemId)
                .HasColumnName("fk_system_value_category__system_id");

            entity.Property(e => e.FkSystemValueCategorySystemValueTypeId)
                .HasColumnName("fk_system_value_category__system_value_type_id");

            entity.Property(e => e.InternalName)
                .HasMaxLength(50)
                .IsUnicode(false)
                .HasColumnName("internal_name");

            // The column types of IsCategoryEnabled and TrackingId come from EF Core conventions
            // for their CLR types, whereas SystemUserRole sets tracking_id explicitly to
            // varchar(100).
            entity.Property(e => e.IsCategoryEnabled).HasColumnName("is_category_enabled");

            entity.Property(e => e.TrackingId).HasColumnName("tracking_id");

            // Neither relationship sets OnDelete, so the delete behavior is EF Core's default for
            // the nullability of each foreign key property.
            entity.HasOne(d => d.FkSystemValueCategorySystem)
                .WithMany(p => p.SystemValueCategory)
                .HasForeignKey(d => d.FkSystemValueCategorySystemId)
                .HasConstraintName("system_value_category_fk0");

            entity.HasOne(d => d.FkSystemValueCategorySystemValueType)
                .WithMany(p => p.SystemValueCategory)
                .HasForeignKey(d => d.FkSystemValueCategorySystemValueTypeId)
                .HasConstraintName("system_value_category_fk1");
        }
    }
}
