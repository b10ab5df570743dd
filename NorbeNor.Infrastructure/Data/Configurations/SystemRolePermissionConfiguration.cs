/*
 * Configures the join table between roles and permissions. Each row pairs one role with one
 * permission through two foreign keys and carries audit columns, and both sides reach it through
 * their SystemRolePermission collections. The key is the row's own id rather than the pair, so as
 * far as this mapping goes, the same pair may appear in more than one row.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the permissions given to each role.
/// </summary>
public class SystemRolePermissionConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemRolePermission>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemRolePermission> entity)
    {
        entity.HasKey(e => e.SystemRolePermissionId).HasName("PK_SYSTEM_ROLE_PERMISSION");

        entity.ToTable("system_role_permission");

        entity.Property(e => e.SystemRolePermissionId).HasColumnName("system_role_permission_id");
        entity.Property(e => e.FkSystemRolePermissionSystemRoleId).HasColumnName("fk_system_role_permission__system_role_id");
        entity.Property(e => e.FkSystemRolePermissionSystemPermissionId).HasColumnName("fk_system_role_permission__system_permission_id");
        entity.Property(e => e.CreatedDate).HasColumnType("datetime").HasColumnName("created_date");
        entity.Property(e => e.ModifiedDate).HasColumnType("datetime").HasColumnName("modified_date");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");

        // Both links use ClientSetNull: removing a role or a permission through the context clears
        // the matching key on loaded join rows instead of deleting those rows.
        entity.HasOne(d => d.FkSystemRolePermissionSystemRole).WithMany(p => p.SystemRolePermission)
            .HasForeignKey(d => d.FkSystemRolePermissionSystemRoleId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_role_permission_fk0");

        entity.HasOne(d => d.FkSystemRolePermissionSystemPermission).WithMany(p => p.SystemRolePermission)
            .HasForeignKey(d => d.FkSystemRolePermissionSystemPermissionId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_role_permission_fk1");
    }
}
