/*
 * Send request naming a resource string, a culture and format arguments, each defaulting to empty
 * rather than null.
 */
namespace NorbeNor.Domain.Models;

public class SendLocalizedNotificationRequest : SendNotificationBaseRequest
{
    public string ResourceString { get; set; } = string.Empty;
    public string CultureName { get; set; } = string.Empty;
    public object[] Args { get; set; } = Array.Empty<object>();
}
