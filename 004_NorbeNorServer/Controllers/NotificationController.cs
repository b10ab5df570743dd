using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/notification")]
public class NotificationController(INotificationService notifications) : ControllerBase
{
    [HttpGet("get/{id:int}")]
    public Task<Notification?> Get(int id) => notifications.GetAsync(id);

    [HttpPost("send")]
    public Task<Dictionary<string, SendNotificationResponse>> Send(Notification notification) => notifications.SendAsync(notification);
}
