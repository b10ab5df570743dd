/*
 * Entity Framework Core mapping of internal_account_signin, one row per sign-in attempt by an
 * internal account. It records the IP address, location, browser, device, operating system, time
 * and whether the attempt succeeded.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the sign-in attempts of internal accounts.
/// </summary>
public class InternalAccountSigninConfiguration : IEntityTypeConfiguration<Domain.Entities.InternalAccountSignin>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.InternalAccountSignin> entity)
    {
        // The named key fixes the primary key constraint name.
        entity.HasKey(e => e.InternalAccountSigninId).HasName("PK_INTERNAL_ACCOUNT_SIGNIN");

        entity.ToTable("internal_account_signin");

        entity.Property(e => e.InternalAccountSigninId).HasColumnName("internal_account_signin_id");
        entity.Property(e => e.FkInternalAccountSigninInternalAccountId).HasColumnName("fk_internal_account_signin__internal_account_id");
        // Fifty characters holds any textual IPv4 or IPv6 address, whose longest form is 45
        // characters. Strings here are non-Unicode.
        entity.Property(e => e.IpAddress).HasMaxLength(50).IsUnicode(false).HasColumnName("ip_address");
        entity.Property(e => e.Location).HasMaxLength(100).IsUnicode(false).HasColumnName("location");
        entity.Property(e => e.Browser).HasMaxLength(100).IsUnicode(false).HasColumnName("browser");
        // The datetime type is set explicitly for the attempt time.
        entity.Property(e => e.SigninDatetime).HasColumnType("datetime").HasColumnName("signin_datetime");
        entity.Property(e => e.IsSuccessfulLogin).HasColumnName("is_successful_login");
        // City, state, region, time zone, device and operating system are each non-Unicode and
        // capped at 50 characters.
        entity.Property(e => e.City).HasMaxLength(50).IsUnicode(false).HasColumnName("city");
        entity.Property(e => e.State).HasMaxLength(50).IsUnicode(false).HasColumnName("state");
        entity.Property(e => e.Region).HasMaxLength(50).IsUnicode(false).HasColumnName("region");
        entity.Property(e => e.TimeZone).HasMaxLength(50).IsUnicode(false).HasColumnName("time_zone");
        entity.Property(e => e.Device).HasMaxLength(50).IsUnicode(false).HasColumnName("device");
        entity.Property(e => e.OperatingSystem).HasMaxLength(50).IsUnicode(false).HasColumnName("operating_system");
        // No column type is given, so the provider maps this from the property's CLR type.
        entity.Property(e => e.ActiveAccount).HasColumnName("active_account");

        // With ClientSetNull, deleting an account nulls this key on tracked sign-in rows only; the
        // database does not cascade.
        entity.HasOne(d => d.FkInternalAccountSigninInternalAccount).WithMany(p => p.InternalAccountSignin)
            .HasForeignKey(d => d.FkInternalAccountSigninInternalAccountId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("internal_account_signin_fk0");
    }
}
