/*
 * Entity Framework Core context for the alert, ballot, election, file import, notification and
 * subscription tables. It exposes one DbSet per entity and builds its model from a separate
 * IEntityTypeConfiguration class for each one. Table and column mappings therefore live in those
 * configuration classes, not here.
 */
using Microsoft.EntityFrameworkCore;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Data.Configurations;

namespace NorbeNor.Infrastructure.Data;

public class NorbeNorContext : DbContext
{
    /// <summary>
    /// Builds a context without injected options; this class does not override OnConfiguring, so
    /// such an instance gets its provider and connection only from elsewhere.
    /// </summary>
    public NorbeNorContext()
    {
    }

    /// <summary>
    /// Used when options, such as the provider and connection string, come through dependency
    /// injection; they are passed straight to DbContext.
    /// </summary>
    public NorbeNorContext(DbContextOptions<NorbeNorContext> options) : base(options)
    {
    }

    /// <summary>
    /// The DbSets are virtual so subclasses or test doubles can override them.
    /// </summary>
    public virtual DbSet<AlertData> AlertData { get; set; }
    public virtual DbSet<AlertDataLoad> AlertDataLoad { get; set; }
    public virtual DbSet<AlertTrigger> AlertTrigger { get; set; }
    public virtual DbSet<BallotData> BallotData { get; set; }
    public virtual DbSet<BallotDataLoad> BallotDataLoad { get; set; }
    public virtual DbSet<BallotStatus> BallotStatus { get; set; }
    public virtual DbSet<Election> Election { get; set; }
    public virtual DbSet<FileImport> FileImport { get; set; }        
    public virtual DbSet<Notification> Notification { get; set; }
    public virtual DbSet<NotificationTemplate> NotificationTemplate { get; set; }
    public virtual DbSet<NotificationType> NotificationType { get; set; }
    public virtual DbSet<Subscriber> Subscriber { get; set; }
    public virtual DbSet<Subscription> Subscription { get; set; }

    /// <summary>
    /// Each of the thirteen lines applies a different configuration class, one per DbSet above. A
    /// new entity needs both a DbSet and a line here, or Entity Framework maps it by convention
    /// instead.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.ApplyConfiguration(new AlertDataConfiguration());
        modelBuilder.ApplyConfiguration(new AlertDataLoadConfiguration());
        modelBuilder.ApplyConfiguration(new AlertTriggerConfiguration());
        modelBuilder.ApplyConfiguration(new BallotDataConfiguration());
        modelBuilder.ApplyConfiguration(new BallotDataLoadConfiguration());
        modelBuilder.ApplyConfiguration(new BallotStatusConfiguration());
        modelBuilder.ApplyConfiguration(new ElectionConfiguration());
        modelBuilder.ApplyConfiguration(new FileImportConfiguration());
        modelBuilder.ApplyConfiguration(new NotificationConfiguration());
        modelBuilder.ApplyConfiguration(new NotificationTemplateConfiguration());
        modelBuilder.ApplyConfiguration(new NotificationTypeConfiguration());
        modelBuilder.ApplyConfiguration(new SubscriberConfiguration());
        modelBuilder.ApplyConfiguration(new SubscriptionConfiguration());
    }
}
