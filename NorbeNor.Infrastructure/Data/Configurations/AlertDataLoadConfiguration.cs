/*
 * Maps the AlertDataLoad entity to the non-temporal table dbo.alert_data_load. It sets snake_case
 * column names and configures no relationships, so its id columns stay plain values.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

// AlertDataLoad entity configuration
public class AlertDataLoadConfiguration : IEntityTypeConfiguration<AlertDataLoad>
{
    public void Configure(EntityTypeBuilder<AlertDataLoad> entity)
    {
        entity.ToTable("alert_data_load", "dbo");

        entity.Property(e => e.AlertDataLoadId).HasColumnName("alert_data_load_id");

        // Required, non-Unicode and capped at 50 characters, so the column is varchar(50) NOT
        // NULL. unique_identifier is set up the same way.
        entity.Property(e => e.AlertTrigger)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("alert_trigger");

        entity.Property(e => e.CountyId).HasColumnName("county_id");

        entity.Property(e => e.FileImportId).HasColumnName("file_import_id");

        entity.Property(e => e.UniqueIdentifier)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("unique_identifier");

        entity.Property(e => e.VoterId).HasColumnName("voter_id");
    }
}
