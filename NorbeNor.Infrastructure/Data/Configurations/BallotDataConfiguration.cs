/*
 * Maps BallotData onto the system-versioned table dbo.ballot_data, keeping superseded rows in
 * dbo.ballot_data_history. It also names the primary key and sets column names and text limits.
 * Only two relationships are configured, to file imports and notifications. The election, ballot
 * status and public account ids are mapped as plain columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

// BallotData entity configuration
public class BallotDataConfiguration : IEntityTypeConfiguration<BallotData>
{
    public void Configure(EntityTypeBuilder<BallotData> entity)
    {
        // Gives the key constraint the explicit name PK_BALLOT_DATA instead of one EF Core would
        // generate.
        entity.HasKey(e => e.BallotDataId).HasName("PK_BALLOT_DATA");

        // SQL Server maintains the period columns valid_from and valid_to itself, and the
        // application does not write them.
        entity.ToTable("ballot_data", "dbo", tb => tb.IsTemporal(ttb =>
        {
            ttb.UseHistoryTable("ballot_data_history", "dbo");
            ttb
                .HasPeriodStart("valid_from")
                .HasColumnName("valid_from");
            ttb
                .HasPeriodEnd("valid_to")
                .HasColumnName("valid_to");
        }));

        entity.Property(e => e.BallotDataId).HasColumnName("ballot_data_id");

        // The shortest text column here, a required varchar(25). status and status_reason below
        // are required varchar(50).
        entity.Property(e => e.ExternalBallotId)
            .IsRequired()
            .HasMaxLength(25)
            .IsUnicode(false)
            .HasColumnName("external_ballot_id");

        entity.Property(e => e.FkBallotDataBallotStatusId).HasColumnName("fk_ballot_data__ballot_status_id");

        entity.Property(e => e.FkBallotDataElectionId).HasColumnName("fk_ballot_data__election_id");

        entity.Property(e => e.FkBallotDataFileImportId).HasColumnName("fk_ballot_data__file_import_id");

        entity.Property(e => e.FkBallotDataNotificationId).HasColumnName("fk_ballot_data__notification_id");

        entity.Property(e => e.FkBallotDataPublicAccountId).HasColumnName("fk_ballot_data__public_account_id");

        entity.Property(e => e.FkBallotDataTrackingId)
            .HasDefaultValueSql("((0))")
            .HasColumnName("fk_ballot_data__tracking_id");

        entity.Property(e => e.IsDuplicate).HasColumnName("is_duplicate");

        entity.Property(e => e.IsPriorNotification).HasColumnName("is_prior_notification");

        entity.Property(e => e.Status)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("status");

        entity.Property(e => e.StatusReason)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("status_reason");

        // Neither relationship sets OnDelete, so EF Core's convention decides what deleting a file
        // import or notification does to ballot rows. That choice depends on whether each foreign
        // key is nullable.
        entity.HasOne(d => d.FkBallotDataFileImport)
            .WithMany(p => p.BallotData)
            .HasForeignKey(d => d.FkBallotDataFileImportId)
            .HasConstraintName("ballot_data_fk2");

        entity.HasOne(d => d.FkBallotDataNotification)
            .WithMany(p => p.BallotData)
            .HasForeignKey(d => d.FkBallotDataNotificationId)
            .HasConstraintName("ballot_data_fk1");
    }
}
