/*
 * Lists every notification type over GET get-all, handing straight on to NotificationTypeService
 * with no filtering or reshaping of its own.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Services;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/notification-type")]
public class NotificationTypeController(NotificationTypeService notificationTypes) : ControllerBase
{
    [HttpGet("get-all")]
    public Task<List<NotificationType>> GetAll() => notificationTypes.GetAllAsync();
}
