/*
 * Offers two password-reset endpoints, for external and for internal accounts, that post the same
 * ResetPasswordBody to the matching ResetPasswordService method and return no body, so a success
 * answers 200 empty.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/reset-password")]
public class ResetPasswordController(ResetPasswordService resetPassword) : ControllerBase
{
    [HttpPost("reset-password-external")]
    public Task ResetExternal(ResetPasswordBody body) => resetPassword.ResetPasswordExternalAsync(body);

    [HttpPost("reset-password-internal")]
    public Task ResetInternal(ResetPasswordBody body) => resetPassword.ResetPasswordInternalAsync(body);
}
