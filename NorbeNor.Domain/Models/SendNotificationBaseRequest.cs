/*
 * Recipient fields (phone number, email and subject) shared by the send request types.
 */
namespace NorbeNor.Domain.Models;

public class SendNotificationBaseRequest
{
    public string PhoneNumber { get; set; }
    public string Email { get; set; }
    public string Subject { get; set; }
}
