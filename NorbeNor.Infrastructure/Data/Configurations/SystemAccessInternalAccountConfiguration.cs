/*
 * Maps the access entity that links an internal account to a system, with an access-enabled flag,
 * onto a SQL Server temporal table through EF Core. Configure sets the key, the history table and
 * its period columns, the column names and the two foreign keys with their delete rule. EF uses
 * the names given here in the SQL it generates and in migrations.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class SystemAccessInternalAccountConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemAccessInternalAccount>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemAccessInternalAccount> entity)
    {
        entity.HasKey(e => e.SystemAccessInternalAccountId).HasName("PK_SYSTEM_ACCESS_INTERNAL_ACCOUNT");

        // IsTemporal makes SQL Server copy every updated or deleted row into the history table in
        // dbo. The period columns valid_from and valid_to are set here by name, so the entity
        // needs no matching fields.
        entity.ToTable("system_access_internal_account", tb => tb.IsTemporal(ttb =>
        {
            ttb.UseHistoryTable("system_access_internal_account_history", "dbo");
                ttb
                    .HasPeriodStart("valid_from")
                    .HasColumnName("valid_from");
                ttb
                    .HasPeriodEnd("valid_to")
                    .HasColumnName("valid_to");
        }));

        entity.Property(e => e.SystemAccessInternalAccountId).HasColumnName("system_access_internal_account_id");
        entity.Property(e => e.FkSystemAccessInternalAccountId).HasColumnName("fk_system_access__internal_account_id");
        entity.Property(e => e.FkSystemAccessSystemId).HasColumnName("fk_system_access__system_id");
        entity.Property(e => e.IsAccessEnabled).HasColumnName("is_access_enabled");

        // With ClientSetNull, deleting a tracked account makes EF null this key on the tracked
        // access rows in memory. The database constraint itself is not set to cascade.
        entity.HasOne(d => d.FkSystemAccessInternalAccount).WithMany(p => p.SystemAccessInternalAccount)
            .HasForeignKey(d => d.FkSystemAccessInternalAccountId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_access_internal_account_fk0");

        // The same rule applies toward the system, whose SystemAccessInternalAccount collection is
        // the other end of this link.
        entity.HasOne(d => d.FkSystemAccessSystem).WithMany(p => p.SystemAccessInternalAccount)
            .HasForeignKey(d => d.FkSystemAccessSystemId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_access_internal_account_fk1");
    }
}
