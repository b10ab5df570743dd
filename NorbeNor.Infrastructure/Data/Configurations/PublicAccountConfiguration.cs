/*
 * Entity Framework Core mapping of voter accounts to public_account. It sets the named key, column
 * names and lengths, datetime types and the relationship to the account's organization.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps voter accounts to public_account; each is tied to one organization and one registrant.
/// </summary>
public class PublicAccountConfiguration : IEntityTypeConfiguration<Domain.Entities.PublicAccount>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.PublicAccount> entity)
    {
        // The named key fixes the primary key constraint name.
        entity.HasKey(e => e.PublicAccountId).HasName("PK_PUBLIC_ACCOUNT");

        entity.ToTable("public_account");

        entity.Property(e => e.PublicAccountId).HasColumnName("public_account_id");
        // Unlike internal accounts, no string here is marked IsRequired, so nullability follows
        // each property's CLR type.
        entity.Property(e => e.FirstName).HasMaxLength(50).IsUnicode(false).HasColumnName("first_name");
        entity.Property(e => e.LastName).HasMaxLength(50).IsUnicode(false).HasColumnName("last_name");
        entity.Property(e => e.Login).HasMaxLength(100).IsUnicode(false).HasColumnName("login");
        entity.Property(e => e.PasswordHash).HasMaxLength(500).IsUnicode(false).HasColumnName("password_hash");
        entity.Property(e => e.PasswordSalt).HasMaxLength(100).IsUnicode(false).HasColumnName("password_salt");
        entity.Property(e => e.IsAccountDisabled).HasColumnName("is_account_disabled");
        // IsVerified is mapped by name only; its column type comes from the CLR type.
        entity.Property(e => e.IsVerified).HasColumnName("is_verified");
        entity.Property(e => e.LastLogin).HasColumnType("datetime").HasColumnName("last_login");
        entity.Property(e => e.CreatedDatetime).HasColumnType("datetime").HasColumnName("created_datetime");
        entity.Property(e => e.FkPublicAccountAccountOrgId).HasColumnName("fk_public_account__account_org_id");
        // The registrant key is mapped only as a column; no relationship for it is configured
        // here.
        entity.Property(e => e.FkPublicAccountRegistrantId).HasColumnName("fk_public_account__registrant_id");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");

        // With ClientSetNull, deleting an organization nulls this key on tracked accounts only;
        // the database constraint does not cascade.
        entity.HasOne(d => d.FkPublicAccountAccountOrg).WithMany(p => p.PublicAccount)
            .HasForeignKey(d => d.FkPublicAccountAccountOrgId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("public_account_fk0");
    }
}
