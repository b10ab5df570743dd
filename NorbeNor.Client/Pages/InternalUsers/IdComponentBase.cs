/*
 * Abstract Blazor component base that takes an integer Id parameter and has the framework inject a
 * localizer, session storage, an HTTP client, a token service and a snackbar for derived pages to
 * use.
 */
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;
using System.Net.Http.Json;
using NorbeNor.Client.Shared;
using NorbeNor.Domain.Models;

namespace NorbeNor.Client.Pages.InternalUsers;

public abstract class IdComponentBase : ComponentBase
{
    [Parameter] public int Id { get; set; }
    [Inject] protected IStringLocalizer<SharedResources> SharedLoc { get; set; } = null!;
    [Inject] protected ISessionStorageService SessionStorage { get; set; } = null!;
    [Inject] public HttpClient HttpClient { get; set; } = null!;
    [Inject] protected TokenService TokenService { get; set; } = null!;
    [Inject] protected ISnackbar Snackbar { get; set; } = null!;
}
