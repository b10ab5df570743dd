/*
 * EF Core mapping for the registrant rows that sign-ups are checked against. When the context
 * builds its model, Configure sets the key, the table, one column name per property, and string
 * lengths with non-Unicode storage. The CSV upload reader matches header names against either the
 * property names or the column names given here, so renaming a column changes which headers an
 * upload may use.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

/// <summary>
/// Maps the registrant rows that public sign-ups are checked against; columns are the snake-cased
/// property names the bulk load writes.
/// </summary>
public class PublicAccountValidationConfiguration : IEntityTypeConfiguration<Domain.Entities.PublicAccountValidation>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.PublicAccountValidation> entity)
    {
        entity.HasKey(e => e.PublicAccountValidationId).HasName("PK_PUBLIC_ACCOUNT_VALIDATION");

        entity.ToTable("public_account_validation");

        entity.Property(e => e.PublicAccountValidationId).HasColumnName("public_account_validation_id");
        entity.Property(e => e.RegistrantId).HasColumnName("registrant_id");
        entity.Property(e => e.ExternalCountyId).HasColumnName("external_county_id");
        // The upload reader checks each value against these max lengths, so a 51-character county
        // or first name fails its line before anything is inserted.
        entity.Property(e => e.CountyName).HasMaxLength(50).IsUnicode(false).HasColumnName("county_name");
        entity.Property(e => e.FirstName).HasMaxLength(50).IsUnicode(false).HasColumnName("first_name");
        entity.Property(e => e.LastName).HasMaxLength(50).IsUnicode(false).HasColumnName("last_name");
        // Ssn allows 9 characters and Ssn4 allows 4; a longer upload value is refused with its
        // line number rather than being stored.
        entity.Property(e => e.Ssn).HasMaxLength(9).IsUnicode(false).HasColumnName("ssn");
        entity.Property(e => e.Ssn4).HasMaxLength(4).IsUnicode(false).HasColumnName("ssn4");
        entity.Property(e => e.TribalId).HasMaxLength(50).IsUnicode(false).HasColumnName("tribal_id");
        entity.Property(e => e.StateId).HasMaxLength(50).IsUnicode(false).HasColumnName("state_id");
        entity.Property(e => e.DateOfBirth).HasColumnType("datetime").HasColumnName("date_of_birth");
        entity.Property(e => e.YearOfBirth).HasColumnName("year_of_birth");
        entity.Property(e => e.ValidFrom).HasColumnName("valid_from");
        entity.Property(e => e.ValidTo).HasColumnName("valid_to");
    }
}
