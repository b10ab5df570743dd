/*
 * Maps the FileImport entity onto the dbo.file_import table for Entity Framework Core. Beyond
 * names, the mapping fixes SQL types: required path, name and uploader strings, 500-character
 * error message columns, and two timestamps held as SQL Server datetime rather than the default
 * datetime2. The table is system-versioned, so each change to a row, such as recording conversion
 * results, leaves the previous version in file_import_history. EF Core applies this when the class
 * is registered with the model builder.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class FileImportConfiguration : IEntityTypeConfiguration<FileImport>
{
    public void Configure(EntityTypeBuilder<FileImport> entity)
    {
        entity.HasKey(e => e.FileImportId).HasName("PK_FILE_IMPORT");

        // The period columns valid_from and valid_to are filled by SQL Server, not by application
        // code.
        entity.ToTable("file_import", "dbo", tb => tb.IsTemporal(ttb =>
                {
                    ttb.UseHistoryTable("file_import_history", "dbo");
                    ttb
                        .HasPeriodStart("valid_from")
                        .HasColumnName("valid_from");
                    ttb
                        .HasPeriodEnd("valid_to")
                        .HasColumnName("valid_to");
                }));

        entity.Property(e => e.FileImportId).HasColumnName("file_import_id");
        // The datetime type rounds to about 3 milliseconds and only covers years from 1753, so
        // values outside that range fail on save.
        entity.Property(e => e.ConversionDatetime)
            .HasColumnType("datetime")
            .HasColumnName("conversion_datetime");
        entity.Property(e => e.ConversionErrorMessage)
            .HasMaxLength(500)
            .IsUnicode(false)
            .HasColumnName("conversion_error_message");
        entity.Property(e => e.DataFileType)
            .HasMaxLength(25)
            .IsUnicode(false)
            .HasColumnName("data_file_type");
        // Filename is capped at 50 and Filepath at 100 non-Unicode characters, so longer or
        // non-ASCII-heavy paths need these limits changed together with the database.
        entity.Property(e => e.Filename)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("filename");
        entity.Property(e => e.Filepath)
            .IsRequired()
            .HasMaxLength(100)
            .IsUnicode(false)
            .HasColumnName("filepath");
        entity.Property(e => e.FkFileImportInternalAccountId).HasColumnName("fk_file_import__internal_account_id");
        // Unlike the tracking id columns on ballot_status and election, this one has no database
        // default.
        entity.Property(e => e.FkFileImportTrackingId).HasColumnName("fk_file_import__tracking_id");
        entity.Property(e => e.FormatErrorMessage)
            .HasMaxLength(500)
            .IsUnicode(false)
            .HasColumnName("format_error_message");
        entity.Property(e => e.IsConversionFailed).HasColumnName("is_conversion_failed");
        entity.Property(e => e.IsConversionSuccessful).HasColumnName("is_conversion_successful");
        entity.Property(e => e.IsValidFormat).HasColumnName("is_valid_format");
        // Required, so every upload must record who sent it, in 50 characters or fewer.
        entity.Property(e => e.UploadedBy)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("uploaded_by");
        entity.Property(e => e.UploadedDatetime)
            .HasColumnType("datetime")
            .HasColumnName("uploaded_datetime");
        // Error messages up to 500 non-Unicode characters, as the other error messages.
        entity.Property(e => e.ValidationErrorMessage)
            .HasMaxLength(500)
            .IsUnicode(false)
            .HasColumnName("validation_error_message");
    }
}
