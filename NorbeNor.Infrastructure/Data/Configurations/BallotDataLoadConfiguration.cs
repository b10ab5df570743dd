/*
 * Maps BallotDataLoad to the non-temporal table dbo.ballot_data_load with snake_case columns and
 * no relationships. It holds ballot, election, county, voter and import ids alongside status text.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

// BallotDataLoad entity configuration
public class BallotDataLoadConfiguration : IEntityTypeConfiguration<BallotDataLoad>
{
    public void Configure(EntityTypeBuilder<BallotDataLoad> entity)
    {
        // Sets the key constraint name explicitly, so migrations use PK_ballot_status_load rather
        // than a name derived from this table.
        entity.HasKey(e => e.BallotDataLoadId).HasName("PK_ballot_status_load");

        entity.ToTable("ballot_data_load", "dbo");

        entity.Property(e => e.BallotDataLoadId).HasColumnName("ballot_data_load_id");

        entity.Property(e => e.BallotId).HasColumnName("ballot_id");

        // Unlike the status columns on ballot_data, these are not marked required. They are
        // varchar(50), and whether they accept null depends on the property type.
        entity.Property(e => e.BallotStatus)
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("ballot_status");

        entity.Property(e => e.BallotStatusReason)
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("ballot_status_reason");

        entity.Property(e => e.CountyId).HasColumnName("county_id");

        entity.Property(e => e.ElectionId).HasColumnName("election_id");

        entity.Property(e => e.FileImportId).HasColumnName("file_import_id");

        entity.Property(e => e.VoterId).HasColumnName("voter_id");
    }
}
