/*
 * Maps the Election entity onto the dbo.election table for Entity Framework Core, with a named
 * primary key constraint, explicit column names and fixed-length non-Unicode strings. Like the
 * other entity mappings here, it makes the table system-versioned, with history kept in
 * election_history.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class ElectionConfiguration : IEntityTypeConfiguration<Election>
{
    public void Configure(EntityTypeBuilder<Election> entity)
    {
        entity.HasKey(e => e.ElectionId).HasName("PK_ELECTION");

        // Temporal tables let EF Core queries read past row states through valid_from and
        // valid_to.
        entity.ToTable("election", "dbo", tb => tb.IsTemporal(ttb =>
                {
                    ttb.UseHistoryTable("election_history", "dbo");
                    ttb
                        .HasPeriodStart("valid_from")
                        .HasColumnName("valid_from");
                    ttb
                        .HasPeriodEnd("valid_to")
                        .HasColumnName("valid_to");
                }));

        entity.Property(e => e.ElectionId).HasColumnName("election_id");
        entity.Property(e => e.ElectionName)
            .IsRequired()
            .HasMaxLength(100)
            .IsUnicode(false)
            .HasColumnName("election_name");
        // Stored as NOT NULL varchar(25), so an external id longer than 25 characters fails on
        // save.
        entity.Property(e => e.ExternalElectionId)
            .IsRequired()
            .HasMaxLength(25)
            .IsUnicode(false)
            .HasColumnName("external_election_id");
        // The database default fills this with 0 when an insert omits it.
        entity.Property(e => e.FkElectionTrackingId)
            .HasDefaultValueSql("((0))")
            .HasColumnName("fk_election__tracking_id");
    }
}
