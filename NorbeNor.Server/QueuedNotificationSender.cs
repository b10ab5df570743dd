using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Server;

/// <summary>
/// Sends the queued notifications every NorbeNorConfig:SendQueuedIntervalSeconds, through
/// INotificationService.SendQueuedAsync, whose strategy keeps text alerts within the allowed hours.
/// </summary>
public class QueuedNotificationSender(IServiceScopeFactory scopes, IConfiguration configuration) : BackgroundService
{
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(configuration.GetValue("NorbeNorConfig:SendQueuedIntervalSeconds", 60)));
        while (await timer.WaitForNextTickAsync(stoppingToken))
        {
            using var scope = scopes.CreateScope();
            await scope.ServiceProvider.GetRequiredService<INotificationService>().SendQueuedAsync();
        }
    }
}
