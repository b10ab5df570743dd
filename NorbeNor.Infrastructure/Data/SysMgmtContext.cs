/*
 * Entity Framework Core context for the system-management schema: organizations, internal and
 * public accounts with their sign-ins, validations and settings, and the system's menu items,
 * roles, permissions, tracking and value lookups. Each DbSet has a matching
 * IEntityTypeConfiguration applied in OnModelCreating, which holds that entity's table, key and
 * column mappings. AccountOrg is one of these and is mapped as a temporal table. The context can
 * only be built from injected options.
 */
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data.Configurations;

namespace NorbeNor.Infrastructure.Data;

public class SysMgmtContext : DbContext
{
    /// <summary>
    /// This is the only constructor, so the context cannot be created without DbContextOptions; the
    /// provider and connection string must come from dependency injection or a caller that builds
    /// options.
    /// </summary>
    public SysMgmtContext(DbContextOptions<SysMgmtContext> options) : base(options)
    {
           
    }

    /// <summary>
    /// The DbSets are virtual so subclasses or test doubles can override them.
    /// </summary>
    public virtual DbSet<AccountOrg> AccountOrg { get; set; }
    public virtual DbSet<InternalAccount> InternalAccount { get; set; }
    public virtual DbSet<InternalAccountRole> InternalAccountRole { get; set; }
    public virtual DbSet<InternalAccountSignin> InternalAccountSignin { get; set; }
    public virtual DbSet<InternalAccountSystemSetting> InternalAccountSystemSetting { get; set; }
    public virtual DbSet<PublicAccount> PublicAccount { get; set; }
    public virtual DbSet<PublicAccountSignin> PublicAccountSignin { get; set; }
    public virtual DbSet<PublicAccountSystemSetting> PublicAccountSystemSetting { get; set; }
    public virtual DbSet<PublicAccountValidation> PublicAccountValidation { get; set; }
    /// <summary>
    /// Inside this class the simple name System now binds to this property, not to the System
    /// namespace, so any code added here that needs the namespace must write global::System.
    /// </summary>
    public virtual DbSet<SystemTable> System { get; set; }
    public virtual DbSet<SystemAccessInternalAccount> SystemAccessInternalAccount { get; set; }
    public virtual DbSet<SystemAccessPublicAccount> SystemAccessPublicAccount { get; set; }
    public virtual DbSet<SystemInternalAccountSetting> SystemInternalAccountSetting { get; set; }
    public virtual DbSet<SystemMenuItem> SystemMenuItem { get; set; }
    public virtual DbSet<SystemPermission> SystemPermission { get; set; }
    public virtual DbSet<SystemPublicAccountSetting> SystemPublicAccountSetting { get; set; }
    public virtual DbSet<SystemRole> SystemRole { get; set; }
    public virtual DbSet<SystemRolePermission> SystemRolePermission { get; set; }
    public virtual DbSet<SystemSetting> SystemSetting { get; set; }
    public virtual DbSet<SystemTracking> SystemTracking { get; set; }
    public virtual DbSet<SystemUserRole> SystemUserRole { get; set; }
    public virtual DbSet<SystemValue> SystemValue { get; set; }
    public virtual DbSet<SystemValueCategory> SystemValueCategory { get; set; }
    public virtual DbSet<SystemValueType> SystemValueType { get; set; }

    /// <summary>
    /// Each of the twenty-four lines applies a different configuration class, one per DbSet above.
    /// An entity added without a line here is mapped by Entity Framework conventions instead of
    /// explicit table and column names.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.ApplyConfiguration(new AccountOrgConfiguration());
        modelBuilder.ApplyConfiguration(new InternalAccountConfiguration());
        modelBuilder.ApplyConfiguration(new InternalAccountRoleConfiguration());
        modelBuilder.ApplyConfiguration(new InternalAccountSigninConfiguration());
        modelBuilder.ApplyConfiguration(new InternalAccountSystemSettingConfiguration());
        modelBuilder.ApplyConfiguration(new PublicAccountConfiguration());
        modelBuilder.ApplyConfiguration(new PublicAccountSigninConfiguration());
        modelBuilder.ApplyConfiguration(new PublicAccountSystemSettingConfiguration());
        modelBuilder.ApplyConfiguration(new PublicAccountValidationConfiguration());
        // Unlike the other classes here, this one is not named after its entity: the System DbSet
        // holds SystemTable.
        modelBuilder.ApplyConfiguration(new SystemConfiguration());
        modelBuilder.ApplyConfiguration(new SystemAccessInternalAccountConfiguration());
        modelBuilder.ApplyConfiguration(new SystemAccessPublicAccountConfiguration());
        modelBuilder.ApplyConfiguration(new SystemInternalAccountSettingConfiguration()); 
        modelBuilder.ApplyConfiguration(new SystemMenuItemConfiguration());
        modelBuilder.ApplyConfiguration(new SystemPermissionConfiguration());
        modelBuilder.ApplyConfiguration(new SystemPublicAccountSettingConfiguration());
        modelBuilder.ApplyConfiguration(new SystemRoleConfiguration());
        modelBuilder.ApplyConfiguration(new SystemRolePermissionConfiguration());
        modelBuilder.ApplyConfiguration(new SystemSettingConfiguration());
        modelBuilder.ApplyConfiguration(new SystemTrackingConfiguration());
        modelBuilder.ApplyConfiguration(new SystemUserRoleConfiguration());
        modelBuilder.ApplyConfiguration(new SystemValueConfiguration());
        modelBuilder.ApplyConfiguration(new SystemValueCategoryConfiguration());
        modelBuilder.ApplyConfiguration(new SystemValueTypeConfiguration());
    }
}
