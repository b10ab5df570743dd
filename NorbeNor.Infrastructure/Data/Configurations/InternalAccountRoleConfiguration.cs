/*
 * Entity Framework Core mapping of internal_account_role, a link table that ties an internal
 * account to a system role through two foreign keys, with dates and a tracking id.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the roles given to internal accounts.
/// </summary>
public class InternalAccountRoleConfiguration : IEntityTypeConfiguration<Domain.Entities.InternalAccountRole>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.InternalAccountRole> entity)
    {
        // The key constraint gets a fixed name rather than a generated one.
        entity.HasKey(e => e.InternalAccountRoleId).HasName("PK_INTERNAL_ACCOUNT_ROLE");

        entity.ToTable("internal_account_role");

        entity.Property(e => e.InternalAccountRoleId).HasColumnName("internal_account_role_id");
        entity.Property(e => e.FkInternalAccountRoleInternalAccountId).HasColumnName("fk_internal_account_role__internal_account_id");
        entity.Property(e => e.FkInternalAccountRoleSystemRoleId).HasColumnName("fk_internal_account_role__system_role_id");
        // Both dates use the datetime column type.
        entity.Property(e => e.CreatedDate).HasColumnType("datetime").HasColumnName("created_date");
        entity.Property(e => e.ModifiedDate).HasColumnType("datetime").HasColumnName("modified_date");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");

        // With ClientSetNull, removing an account makes EF null this key on tracked rows only; the
        // database constraint does not cascade.
        entity.HasOne(d => d.FkInternalAccountRoleInternalAccount).WithMany(p => p.InternalAccountRole)
            .HasForeignKey(d => d.FkInternalAccountRoleInternalAccountId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("internal_account_role_fk0");

        // No OnDelete is given here, so EF's default applies: cascade if the key is required,
        // client-side set-null if it is optional.
        entity.HasOne(d => d.FkInternalAccountRoleSystemRole).WithMany(p => p.InternalAccountRole)
            .HasForeignKey(d => d.FkInternalAccountRoleSystemRoleId)
            .HasConstraintName("internal_account_role_fk1");
    }
}
