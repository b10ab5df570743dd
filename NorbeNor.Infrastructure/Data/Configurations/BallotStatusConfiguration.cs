/*
 * Maps the BallotStatus entity onto the dbo.ballot_status table for Entity Framework Core. It sets
 * the primary key constraint name, every column name, and the length and encoding of each string
 * column. The table is declared as a SQL Server system-versioned temporal table, so the database
 * keeps earlier row versions.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class BallotStatusConfiguration : IEntityTypeConfiguration<BallotStatus>
{
    public void Configure(EntityTypeBuilder<BallotStatus> entity)
    {
        entity.HasKey(e => e.BallotStatusId).HasName("PK_BALLOT_STATUS");

        // SQL Server stamps valid_from and valid_to on each write itself, and moves the replaced
        // row into ballot_status_history on every update or delete.
        entity.ToTable("ballot_status", "dbo", tb => tb.IsTemporal(ttb =>
                {
                    ttb.UseHistoryTable("ballot_status_history", "dbo");
                    ttb
                        .HasPeriodStart("valid_from")
                        .HasColumnName("valid_from");
                    ttb
                        .HasPeriodEnd("valid_to")
                        .HasColumnName("valid_to");
                }));

        entity.Property(e => e.BallotStatusId).HasColumnName("ballot_status_id");
        // IsRequired with HasMaxLength(50) and IsUnicode(false) gives a NOT NULL varchar(50)
        // column, so a longer or null name fails when saved.
        entity.Property(e => e.ExternalStatusName)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("external_status_name");
        entity.Property(e => e.ExternalStatusReason)
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("external_status_reason");
        entity.Property(e => e.FkBallotStatusAccountOrgId).HasColumnName("fk_ballot_status__account_org_id");
        // If an insert leaves this column out, the database fills it with 0.
        entity.Property(e => e.FkBallotStatusTrackingId)
            .HasDefaultValueSql("((0))")
            .HasColumnName("fk_ballot_status__tracking_id");
        entity.Property(e => e.InternalStatusName)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("internal_status_name");
        entity.Property(e => e.InternalStatusReason)
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("internal_status_reason");
        entity.Property(e => e.IsEnabled).HasColumnName("is_enabled");
        entity.Property(e => e.IsSubscribable).HasColumnName("is_subscribable");
        entity.Property(e => e.StatusOrder).HasColumnName("status_order");
    }
}
