using System.Text.Json.Serialization;
using Microsoft.EntityFrameworkCore;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;
using NorbeNor.Infrastructure.Services;
using NorbeNor.Server;

// The configurations map DateTime onto "datetime" (timestamp without time zone) and the services
// write local and UTC times alike, as SQL Server's datetime takes them.
AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

var builder = WebApplication.CreateBuilder(args);
// The client's files are served from the build output in every environment.
builder.WebHost.UseStaticWebAssets();
var configuration = builder.Configuration;
var services = builder.Services;

services.AddDbContext<NorbeNorContext>(o => o.UseNpgsql(configuration["NorbeNorConnectionString"]));
services.AddDbContext<SysMgmtContext>(o => o.UseNpgsql(configuration["NorbeNorConnectionString"]));

// Services over NorbeNor's own tables.
services.AddScoped<AlertDataLoadService>();
services.AddScoped<AlertDataService>();
services.AddScoped<AlertTriggerService>();
services.AddScoped<BallotDataLoadService>();
services.AddScoped<IBallotDataService, BallotDataService>();
services.AddScoped<BallotStatusService>();
services.AddScoped<IElectionService, ElectionService>();
services.AddScoped<IFileImportService, FileImportService>();
services.AddScoped<INotificationService, NotificationService>();
services.AddScoped<INotificationTemplateService, NotificationTemplateService>();
services.AddScoped<NotificationTypeService>();
services.AddScoped<PublicAccountValidationService>();
services.AddScoped<ISubscriberService, SubscriberService>();
services.AddScoped<ISubscriptionService, SubscriptionService>();

// Services that call the System Management API, each on a client with its base address.
void SystemManagementApi(HttpClient client) => client.BaseAddress = new Uri(configuration["NorbeNorConfig:SystemManagementApiUrl"]!);
services.AddHttpClient<AccountOrgService>(SystemManagementApi);
services.AddHttpClient<IInternalAccountService, InternalAccountService>(SystemManagementApi);
services.AddHttpClient<IPublicAccountService, PublicAccountService>(SystemManagementApi);
services.AddHttpClient<ResetPasswordService>(SystemManagementApi);
services.AddHttpClient<SendNotificationService>(SystemManagementApi);
services.AddHttpClient<ISystemManagementService, SystemManagementService>(SystemManagementApi);
services.AddHttpClient<ISystemPublicAccountSettingService, SystemPublicAccountSettingService>(SystemManagementApi);
services.AddHttpClient<ISystemSettingService, SystemSettingService>(SystemManagementApi);
services.AddHttpClient<ISystemValueCategoryService, SystemValueCategoryService>(SystemManagementApi);
services.AddHttpClient<ISystemValueService, SystemValueService>(SystemManagementApi);
services.AddHttpClient<TrackingService>(SystemManagementApi);

services.AddHostedService<QueuedNotificationSender>();

// The entities reference each other, so a cycle is cut rather than written; the entities' non-nullable
// navigations are not required of posted bodies.
services.AddControllers(o => o.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true)
    .AddJsonOptions(o => o.JsonSerializerOptions.ReferenceHandler = ReferenceHandler.IgnoreCycles);

var app = builder.Build();

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.MapControllers();
app.MapFallbackToFile("index.html");

app.Run();

public partial class Program;
