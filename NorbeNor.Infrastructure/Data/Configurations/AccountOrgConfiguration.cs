/*
 * Maps the AccountOrg entity to the account_org table with snake_case columns and a named primary
 * key. It also makes the table a SQL Server system-versioned temporal table, so past row versions
 * go to dbo.account_org_history. Text columns are limited to required varchar fields.
 * SysMgmtContext applies this class when its model is built.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class AccountOrgConfiguration : IEntityTypeConfiguration<AccountOrg>
{
    public void Configure(EntityTypeBuilder<AccountOrg> entity)
    {
        entity.HasKey(e => e.AccountOrgId)
              .HasName("PK_ACCOUNT_ORG");
        // With IsTemporal, SQL Server fills valid_from and valid_to itself and copies the old row
        // into the history table on each update or delete, so application code does not set these
        // period columns.
        entity.ToTable("account_org", tb => tb.IsTemporal(ttb =>
        {
            ttb.UseHistoryTable("account_org_history", "dbo");
            ttb
                .HasPeriodStart("valid_from")
                .HasColumnName("valid_from");
            ttb
                .HasPeriodEnd("valid_to")
                .HasColumnName("valid_to");
        }));

        entity.Property(e => e.AccountOrgId).HasColumnName("account_org_id");
        entity.Property(e => e.ExternalIdentifier).HasColumnName("external_identifier");
        // IsUnicode(false) with HasMaxLength(50) gives varchar(50), so characters outside the
        // database code page are not stored as sent; FormattedIdentifier below is capped at 25 the
        // same way.
        entity.Property(e => e.ExternalName).IsRequired().HasMaxLength(50).IsUnicode(false).HasColumnName("external_name");
        entity.Property(e => e.FormattedIdentifier).IsRequired().HasMaxLength(25).IsUnicode(false).HasColumnName("formatted_identifier");
        entity.Property(e => e.InternalName).IsRequired().HasMaxLength(50).IsUnicode(false).HasColumnName("internal_name");
        entity.Property(e => e.IsCounty).HasColumnName("is_county");
        entity.Property(e => e.IsState).HasColumnName("is_state");
        entity.Property(e => e.IsVendor).HasColumnName("is_vendor");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");
    }
}
