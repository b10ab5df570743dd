/*
 * Starts the WebAssembly client: it registers the root components and the scoped services, builds
 * the host and applies the culture stored in local storage before running it, so text is localized
 * from the first render.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using MudBlazor.Services;
using NorbeNor.Client;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// The base address is the app's own origin, so relative paths such as api/notification/send go to
// the hosting server.
builder.Services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(builder.HostEnvironment.BaseAddress) });
builder.Services.AddMudServices();
builder.Services.AddLocalization();
builder.Services.AddBlazoredSessionStorage();
builder.Services.AddBlazoredLocalStorage();
builder.Services.AddScoped<TokenService>();
builder.Services.AddScoped<TimeZoneService>();
builder.Services.AddScoped<UiCultureInfoService>();

var host = builder.Build();
// An empty or missing stored value falls back to "en" inside Apply.
UiCultureInfoService.Apply(await host.Services.GetRequiredService<ILocalStorageService>().GetItemAsync<string>(UiCultureInfoService.CultureKey));
await host.RunAsync();
