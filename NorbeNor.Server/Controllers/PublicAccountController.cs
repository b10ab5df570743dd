/*
 * Serves public accounts by id or login, checks a pass-through login, and changes an account's
 * e-mail. Each endpoint but the last returns an injected service's answer unchanged. The e-mail
 * change builds its own request instead: it reads the NorbeNor system settings, posts the body to
 * their EmailUpdateUrl, and relays the reply.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure;
using NorbeNor.Infrastructure.Interfaces;
using NorbeNor.Infrastructure.Models.SystemManagement;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/public-account")]
public class PublicAccountController(IPublicAccountService publicAccounts) : ControllerBase
{
    [HttpGet("get/{id:int}")]
    public Task<PublicAccount> Get(int id) => publicAccounts.GetByIdAsync(id);

    [HttpGet("get-by-login/{email}")]
    public Task<PublicAccount> GetByLogin(string email) => publicAccounts.GetByLoginAsync(email);

    /// <summary>
    /// The token and registrant id go together into one ValidateAccountModel with no check here, so
    /// whether the pair is accepted rests wholly on ISystemManagementService.
    /// </summary>
    [HttpGet("passthrulogin")]
    public Task<PassThruPublicLoginResult> PassThruLogin(int registrantId, string token, [FromServices] ISystemManagementService systemManagement) =>
        systemManagement.ValidatePublicUserAsync(new ValidateAccountModel { Token = token, RegistrantId = registrantId });

    /// <summary>
    /// Hands the change to the address in the EmailUpdateUrl system setting and relays its answer.
    /// </summary>
    [HttpPost("update-email")]
    public async Task<EmailUpdateReturn?> UpdateEmail(EmailUpdateBody body, [FromServices] ISystemSettingService systemSettings, [FromServices] IHttpClientFactory httpClients)
    {
        var settings = await systemSettings.GetAllBySystemInternalNameAsObjAsync(DatabaseValues.NorbeNorSystemInternalName);
        // CreateClient() with no name gives a client with no base address, so EmailUpdateUrl must
        // be an absolute address or the post throws.
        var response = await httpClients.CreateClient().PostAsJsonAsync(settings.EmailUpdateUrl, body);
        // The reply is read as EmailUpdateReturn whatever its status code, so a refusal the remote
        // sends as JSON reaches the caller as it came.
        return await response.Content.ReadFromJsonAsync<EmailUpdateReturn>();
    }
}
