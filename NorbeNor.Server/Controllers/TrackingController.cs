/*
 * Looks up a system tracking record by an internal or an external account id, each id read from
 * the query string as "id" and passed unchanged to TrackingService.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/tracking")]
public class TrackingController(TrackingService tracking) : ControllerBase
{
    [HttpGet("get-system-tracking-id-by-internal-id")]
    public Task<TrackingByInternalAccountId> GetByInternalId(int id) => tracking.GetSystemTrackingIdByInternalAccountIdAsync(id);

    [HttpGet("get-system-tracking-id-by-external-id")]
    public Task<TrackingByExternalAccountId> GetByExternalId(int id) => tracking.GetSystemTrackingIdByExternalAccountIdAsync(id);
}
