/*
 * Maps menu items onto the system_menu_item table through EF Core. Each item belongs to a system,
 * may need a permission, and may hang under a parent item through a self-reference, which forms a
 * menu tree. The valid_from and valid_to columns are mapped as plain entity properties, not as a
 * temporal table. Only the link to the system sets a delete rule. The parent and permission links
 * fall back to EF's default, which depends on whether each key is nullable.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace NorbeNor.Infrastructure.Data.Configurations;

public class SystemMenuItemConfiguration : IEntityTypeConfiguration<Domain.Entities.SystemMenuItem>
{
    public void Configure(EntityTypeBuilder<Domain.Entities.SystemMenuItem> entity)
    {
        // The key name is the exact name of the constraint in the database and must be copied as
        // it stands.
        entity.HasKey(e => e.SystemMenuItemId).HasName("PK__system_m__11434A0D97ED16AE");

        entity.ToTable("system_menu_item");

        entity.Property(e => e.SystemMenuItemId).HasColumnName("system_menu_item_id");
        // Without IsUnicode(false), these 50-character strings map to nvarchar(50) on SQL Server.
        // The system table uses varchar.
        entity.Property(e => e.ExternalDisplayName)
            .HasMaxLength(50)
            .HasColumnName("external_display_name");
        entity.Property(e => e.FkSystemMenuItemSystemId).HasColumnName("fk_system_menu_item__system_id");
        entity.Property(e => e.FkSystemMenuItemSystemMenuItemIdParent).HasColumnName("fk_system_menu_item__system_menu_item_id_parent");
        entity.Property(e => e.FkSystemMenuItemSystemPermissionId).HasColumnName("fk_system_menu_item__system_permission_id");
        entity.Property(e => e.Icon)
            .HasMaxLength(50)
            .HasColumnName("icon");
        entity.Property(e => e.InternalDisplayName)
            .HasMaxLength(50)
            .HasColumnName("internal_display_name");
        entity.Property(e => e.Tooltip)
            .HasMaxLength(50)
            .HasColumnName("tooltip");
        entity.Property(e => e.TrackingId).HasColumnName("tracking_id");
        entity.Property(e => e.UrlPathLocation)
            .HasMaxLength(50)
            .HasColumnName("url_path_location");
        // These are ordinary read and write properties here. Nothing in this mapping makes the
        // database maintain them.
        entity.Property(e => e.ValidFrom).HasColumnName("valid_from");
        entity.Property(e => e.ValidTo).HasColumnName("valid_to");

        entity.HasOne(d => d.FkSystemMenuItemSystem).WithMany(p => p.SystemMenuItem)
            .HasForeignKey(d => d.FkSystemMenuItemSystemId)
            .OnDelete(DeleteBehavior.ClientSetNull)
            .HasConstraintName("FK_system_menu_item_system");

        // Self-reference: each item points to its parent, and the inverse collection lists that
        // parent's children. No OnDelete is given, so EF's default delete behavior for this
        // relationship applies.
        entity.HasOne(d => d.FkSystemMenuItemSystemMenuItemIdParentNavigation).WithMany(p => p.InverseFkSystemMenuItemSystemMenuItemIdParentNavigation)
            .HasForeignKey(d => d.FkSystemMenuItemSystemMenuItemIdParent)
            .HasConstraintName("FK_system_menu_item_system_menu_item");

        // The permission link likewise uses EF's default delete behavior. Its constraint name
        // follows the FK_table_target pattern, unlike the fk0 and fk1 names on the access tables.
        entity.HasOne(d => d.FkSystemMenuItemSystemPermission).WithMany(p => p.SystemMenuItem)
            .HasForeignKey(d => d.FkSystemMenuItemSystemPermissionId)
            .HasConstraintName("FK_system_menu_item_system_permission");
    }
}
