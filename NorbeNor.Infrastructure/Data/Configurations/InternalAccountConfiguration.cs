/*
 * Entity Framework Core mapping of staff accounts to internal_account. It sets the named primary
 * key, snake_case column names, lengths and non-Unicode strings, datetime column types and the
 * link to the owning organization.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps staff accounts to internal_account; ValidFrom and ValidTo are ordinary columns here.
/// </summary>
public class InternalAccountConfiguration : IEntityTypeConfiguration<Domain.Entities.InternalAccount>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.InternalAccount> entity)
    {
        // Naming the key fixes the constraint name the database uses instead of a generated one.
        entity.HasKey(e => e.InternalAccountId).HasName("PK_INTERNAL_ACCOUNT");

        entity.ToTable("internal_account");

        entity.Property(e => e.InternalAccountId).HasColumnName("internal_account_id");
        // IsRequired makes the column NOT NULL. IsUnicode(false) maps the string to a non-Unicode
        // type, and HasMaxLength(50) caps it at 50 characters.
        entity.Property(e => e.FirstName).IsRequired().HasMaxLength(50).IsUnicode(false).HasColumnName("first_name");
        entity.Property(e => e.LastName).IsRequired().HasMaxLength(50).IsUnicode(false).HasColumnName("last_name");
        entity.Property(e => e.Login).IsRequired().HasMaxLength(100).IsUnicode(false).HasColumnName("login");
        // The hash and salt get separate limits of 500 and 100 characters, and both are required.
        entity.Property(e => e.PasswordHash).IsRequired().HasMaxLength(500).IsUnicode(false).HasColumnName("password_hash");
        entity.Property(e => e.PasswordSalt).IsRequired().HasMaxLength(100).IsUnicode(false).HasColumnName("password_salt");
        entity.Property(e => e.IsAccountDisabled).HasColumnName("is_account_disabled");
        // The datetime type is set explicitly rather than left to the provider's default date
        // type.
        entity.Property(e => e.LastLogin).HasColumnType("datetime").HasColumnName("last_login");
        entity.Property(e => e.CreatedDatetime).HasColumnType("datetime").HasColumnName("created_datetime");
        entity.Property(e => e.FkInternalAccountAccountOrgId).HasColumnName("fk_internal_account__account_org_id");
        entity.Property(e => e.PasswordExpirationDate).HasColumnType("datetime").HasColumnName("password_expiration_date");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");
        entity.Property(e => e.IsMfaEnabled).HasColumnName("is_mfa_enabled");
        // Without IsRequired, nullability here follows the property's CLR type.
        entity.Property(e => e.MfaSecret).HasMaxLength(100).IsUnicode(false).HasColumnName("mfa_secret");
        entity.Property(e => e.ApiKey).HasColumnName("api_key");
        // ValidFrom and ValidTo are mapped as plain columns; no temporal-table setup is applied.
        entity.Property(e => e.ValidFrom).HasColumnName("valid_from");
        entity.Property(e => e.ValidTo).HasColumnName("valid_to");

        // With ClientSetNull, deleting an organization makes EF set this key to null on tracked
        // accounts only; the constraint itself takes no delete action.
        entity.HasOne(d => d.FkInternalAccountAccountOrg).WithMany(p => p.InternalAccount)
            .HasForeignKey(d => d.FkInternalAccountAccountOrgId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("internal_account_fk0");
    }
}
