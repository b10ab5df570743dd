/*
 * Send request that adds ready message text to the shared recipient fields.
 */
namespace NorbeNor.Domain.Models;

public class SendNotificationRequest : SendNotificationBaseRequest
{
    public string Message { get; set; }
}
