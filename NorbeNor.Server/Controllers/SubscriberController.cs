/*
 * Finds the subscriber of a public account or of a registrant through ISubscriberService.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/subscriber")]
public class SubscriberController(ISubscriberService subscribers) : ControllerBase
{
    [HttpGet("get-by-pa-id/{id:int}")]
    public Task<Subscriber> GetByPublicAccountId(int id) => subscribers.GetByPublicAccountIdAsync(id);

    /// <summary>
    /// A registrant with no subscriber answers 404 here through the ActionResult wrapper instead of
    /// an empty body.
    /// </summary>
    [HttpGet("get-by-reg-id/{registrantId:int}")]
    public async Task<ActionResult<Subscriber>> GetByRegistrantId(int registrantId) =>
        await subscribers.GetByRegistrantIdAsync(registrantId) is { } subscriber ? subscriber : NotFound();
}
