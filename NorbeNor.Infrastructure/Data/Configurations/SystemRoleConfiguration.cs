/*
 * Configures the role table: a required 50-character name, status and default-role flags, audit
 * columns, and the link to the owning system, which lists its roles in SystemRole.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the roles of each system.
/// </summary>
public class SystemRoleConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemRole>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemRole> entity)
    {
        entity.HasKey(e => e.SystemRoleId).HasName("PK_SYSTEM_ROLE");

        entity.ToTable("system_role");

        entity.Property(e => e.SystemRoleId).HasColumnName("system_role_id");
        entity.Property(e => e.RoleName).IsRequired().HasMaxLength(50).IsUnicode(false).HasColumnName("role_name");
        entity.Property(e => e.FkSystemRoleSystemId).HasColumnName("fk_system_role__system_id");
        entity.Property(e => e.IsRoleStatus).HasColumnName("is_role_status");
        entity.Property(e => e.IsDefaultRole).HasColumnName("is_default_role");
        entity.Property(e => e.CreatedDate).HasColumnType("datetime").HasColumnName("created_date");
        entity.Property(e => e.ModifiedDate).HasColumnType("datetime").HasColumnName("modified_date");
        entity.Property(e => e.CreatedBy).HasColumnName("created_by");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");

        // No OnDelete is set here, so EF Core's convention decides what happens on delete. That
        // convention depends on whether FkSystemRoleSystemId is nullable: a required key cascades,
        // and an optional one behaves like ClientSetNull.
        entity.HasOne(d => d.FkSystemRoleSystem).WithMany(p => p.SystemRole)
            .HasForeignKey(d => d.FkSystemRoleSystemId)
            .HasConstraintName("system_role_fk0");
    }
}
