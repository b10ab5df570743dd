/*
 * Configures the permission table: the key, the column names, a required 100-character non-Unicode
 * permission name, the audit and validity columns, and the link from each permission to its owning
 * system, which lists them in its SystemPermission collection.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the named permissions of each system.
/// </summary>
public class SystemPermissionConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemPermission>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemPermission> entity)
    {
        entity.HasKey(e => e.SystemPermissionId).HasName("PK_SYSTEM_PERMISSION");

        entity.ToTable("system_permission");

        entity.Property(e => e.SystemPermissionId).HasColumnName("system_permission_id");
        // IsRequired makes this column NOT NULL, so saving a permission without a name is
        // rejected.
        entity.Property(e => e.PermissionName).IsRequired().HasMaxLength(100).IsUnicode(false).HasColumnName("permission_name");
        entity.Property(e => e.FkSystemPermissionSystemId).HasColumnName("fk_system_permission__system_id");
        entity.Property(e => e.CreatedDate).HasColumnType("datetime").HasColumnName("created_date");
        entity.Property(e => e.ModifiedDate).HasColumnType("datetime").HasColumnName("modified_date");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");
        entity.Property(e => e.ValidFrom).HasColumnName("valid_from");
        entity.Property(e => e.ValidTo).HasColumnName("valid_to");

        // With ClientSetNull, deleting a system through the context sets this key to null on
        // permissions that are loaded; rows that are not loaded are left to the database
        // constraint.
        entity.HasOne(d => d.FkSystemPermissionSystem).WithMany(p => p.SystemPermission)
            .HasForeignKey(d => d.FkSystemPermissionSystemId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_permission_fk0");
    }
}
