/*
 * Lists a subscriber's subscriptions and adds or updates one, each call handing the posted
 * Subscription entity straight to ISubscriptionService; nothing here checks or reshapes it, so its
 * ids and foreign keys go on exactly as posted.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/subscription")]
public class SubscriptionController(ISubscriptionService subscriptions) : ControllerBase
{
    [HttpGet("get-by-subscriber-id/{subscriberId:int}")]
    public Task<List<Subscription>> GetBySubscriberId(int subscriberId) => subscriptions.GetAllBySubscriberIdAsync(subscriberId);

    [HttpPost("add")]
    public Task<Subscription?> Add(Subscription subscription) => subscriptions.AddAsync(subscription);

    [HttpPost("update")]
    public Task<Subscription?> Update(Subscription subscription) => subscriptions.UpdateAsync(subscription);
}
