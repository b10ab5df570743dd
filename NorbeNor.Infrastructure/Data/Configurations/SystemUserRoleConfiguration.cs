/*
 * Maps SystemUserRole, which ties an internal account to a system role with creation, modification
 * and expiration times, onto the temporal table system_user_role. Earlier versions of each row are
 * moved by SQL Server into dbo.system_user_role_history. Configure runs once during model building
 * and declares the key, the column types and both foreign keys, each with client-side null-setting
 * on delete.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using NorbeNor.Domain.Entities;

namespace NorbeNor.Infrastructure.Data.Configurations
{
    /// <summary>
    /// Entity configuration for SystemUserRole entity.
    /// Configures table mapping to system_user_role with temporal table support.
    /// </summary>
    public class SystemUserRoleConfiguration : IEntityTypeConfiguration<SystemUserRole>
    {
        public void Configure(EntityTypeBuilder<SystemUserRole> entity)
        {
            entity.HasKey(e => e.SystemUserRoleId)
                .HasName("PK_SYSTEM_USER_ROLE");

            entity.ToTable("system_user_role", tb => tb.IsTemporal(ttb =>
            {
                ttb.UseHistoryTable("system_user_role_history", "dbo");
                ttb.HasPeriodStart("valid_from").HasColumnName("valid_from");
                ttb.HasPeriodEnd("valid_to").HasColumnName("valid_to");
            }));

            entity.Property(e => e.SystemUserRoleId).HasColumnName("system_user_role_id");

            // datetime is SQL Server's older type, rounded to steps of about 3 ms, so a DateTime
            // read back can differ slightly from the one written; the same holds for
            // expiration_date and modified_date.
            entity.Property(e => e.CreatedDate)
                .HasColumnType("datetime")
                .HasColumnName("created_date");

            entity.Property(e => e.ExpirationDate)
                .HasColumnType("datetime")
                .HasColumnName("expiration_date");

            entity.Property(e => e.FkSystemUserRoleInternalAccountId)
                .HasColumnName("fk_system_user_role__internal_account_id");

            entity.Property(e => e.FkSystemUserRoleSystemRoleId)
                .HasColumnName("fk_system_user_role__system_role_id");

            entity.Property(e => e.ModifiedDate)
                .HasColumnType("datetime")
                .HasColumnName("modified_date");

            // TrackingId is a NOT NULL varchar(100), so saving a row with a null value makes
            // SaveChanges fail at the database.
            entity.Property(e => e.TrackingId)
                .IsRequired()
                .HasMaxLength(100)
                .IsUnicode(false)
                .HasColumnName("tracking_id");

            // With ClientSetNull, deleting an account or role makes EF Core null the foreign key
            // only on dependents it is tracking; the database constraint does not cascade, so
            // untracked rows still referencing the principal block the delete.
            entity.HasOne(d => d.FkSystemUserRoleInternalAccount)
                .WithMany(p => p.SystemUserRole)
                .HasForeignKey(d => d.FkSystemUserRoleInternalAccountId)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("system_user_role_fk0");

            entity.HasOne(d => d.FkSystemUserRoleSystemRole)
                .WithMany(p => p.SystemUserRole)
                .HasForeignKey(d => d.FkSystemUserRoleSystemRoleId)
                .OnDelete(DeleteBehavior.ClientSetNull)
                .HasConstraintName("system_user_role_fk1");
        }
    }
}
