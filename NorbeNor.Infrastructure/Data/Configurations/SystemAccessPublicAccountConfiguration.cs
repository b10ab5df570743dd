/*
 * Maps the access entity that links a public account to a system onto a SQL Server temporal table,
 * mirroring the internal-account mapping. Configure gives the key and constraint names, a dbo
 * history table with valid_from and valid_to period columns, the column names and two
 * ClientSetNull foreign keys. EF writes these names into its queries and migrations, so they must
 * stay in step with the table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class SystemAccessPublicAccountConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemAccessPublicAccount>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemAccessPublicAccount> entity)
    {
        entity.HasKey(e => e.SystemAccessPublicAccountId).HasName("PK_SYSTEM_ACCESS_PUBLIC_ACCOUNT");

        // The period columns are named only as strings here, so they need no entity fields. SQL
        // Server then keeps each earlier version of a row in the history table.
        entity.ToTable("system_access_public_account", tb => tb.IsTemporal(ttb =>
        {
            ttb.UseHistoryTable("system_access_public_account_history", "dbo");
                ttb
                    .HasPeriodStart("valid_from")
                    .HasColumnName("valid_from");
                ttb
                    .HasPeriodEnd("valid_to")
                    .HasColumnName("valid_to");
        }));

        entity.Property(e => e.SystemAccessPublicAccountId).HasColumnName("system_access_public_account_id");
        // Column names join the owning table and the target with a double underscore, which must
        // be kept exactly when editing.
        entity.Property(e => e.FkSystemAccessPublicAccountPublicAccountId).HasColumnName("fk_system_access_public_account__public_account_id");
        entity.Property(e => e.FkSystemAccessPublicAccountSystemId).HasColumnName("fk_system_access_public_account__system_id");
        entity.Property(e => e.IsAccessEnabled).HasColumnName("is_access_enabled");

        // ClientSetNull: when a tracked public account is deleted, EF clears this key on the
        // tracked rows, while the database side does not cascade.
        entity.HasOne(d => d.FkSystemAccessPublicAccountPublicAccount).WithMany(p => p.SystemAccessPublicAccount)
            .HasForeignKey(d => d.FkSystemAccessPublicAccountPublicAccountId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_access_public_account_fk0");

        // Second link, to the system; its constraint name ends in fk1, against fk0 for the account
        // link above.
        entity.HasOne(d => d.FkSystemAccessPublicAccountSystem).WithMany(p => p.SystemAccessPublicAccount)
            .HasForeignKey(d => d.FkSystemAccessPublicAccountSystemId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("system_access_public_account_fk1");
    }
}
