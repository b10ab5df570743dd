/*
 * Entity Framework Core mapping of public_account_signin, which logs each public account sign-in
 * attempt with IP address, location, browser, time and success.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the sign-in attempts of public accounts.
/// </summary>
public class PublicAccountSigninConfiguration : IEntityTypeConfiguration<Domain.Entities.PublicAccountSignin>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.PublicAccountSignin> entity)
    {
        // The named key fixes the primary key constraint name.
        entity.HasKey(e => e.PublicAccountSigninId).HasName("PK_PUBLIC_ACCOUNT_SIGNIN");

        entity.ToTable("public_account_signin");

        entity.Property(e => e.PublicAccountSigninId).HasColumnName("public_account_signin_id");
        entity.Property(e => e.FkPublicAccountSigninPublicAccountId).HasColumnName("fk_public_account_signin__public_account_id");
        // The IP address is non-Unicode and limited to 50 characters.
        entity.Property(e => e.IpAddress).HasMaxLength(50).IsUnicode(false).HasColumnName("ip_address");
        entity.Property(e => e.Location).HasMaxLength(100).IsUnicode(false).HasColumnName("location");
        entity.Property(e => e.Browser).HasMaxLength(100).IsUnicode(false).HasColumnName("browser");
        // The datetime type is set explicitly for the attempt time.
        entity.Property(e => e.SigninDatetime).HasColumnType("datetime").HasColumnName("signin_datetime");
        entity.Property(e => e.IsSuccessfulLogin).HasColumnName("is_successful_login");

        // With ClientSetNull, removing an account nulls this key on tracked rows only; the
        // constraint takes no delete action.
        entity.HasOne(d => d.FkPublicAccountSigninPublicAccount).WithMany(p => p.PublicAccountSignin)
            .HasForeignKey(d => d.FkPublicAccountSigninPublicAccountId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("public_account_signin_fk0");
    }
}
