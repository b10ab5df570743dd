using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/system-setting")]
public class SystemSettingController(ISystemSettingService systemSettings) : ControllerBase
{
    /// <summary>
    /// The NorbeNor system's settings, which the client keeps in session as "systemSettings".
    /// </summary>
    [HttpGet("get-norbenor")]
    public Task<SystemSettings> GetNorbeNor() => systemSettings.GetAllBySystemInternalNameAsObjAsync(DatabaseValues.NorbeNorSystemInternalName);
}
