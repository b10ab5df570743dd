/*
 * Maps the system entity, whose class is named SystemTable, to the non-temporal system table with
 * its key and column names.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class SystemConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemTable>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemTable> entity)
    {
        entity.HasKey(e => e.SystemId).HasName("PK_SYSTEM");

        entity.ToTable("system");

        entity.Property(e => e.SystemId).HasColumnName("system_id");
        // IsRequired with IsUnicode(false) and a 50-character limit gives a NOT NULL varchar(50)
        // column on SQL Server. EF does not check the length itself.
        entity.Property(e => e.InternalName)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("internal_name");
        entity.Property(e => e.PublicName)
            .IsRequired()
            .HasMaxLength(50)
            .IsUnicode(false)
            .HasColumnName("public_name");
        // The tracking id has no extra rules, so its type and nullability come from the entity
        // property.
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");
    }
}
