/*
 * Outcome of a send: message text, an HTML form, a tracking id, and sent and error flags that both
 * start false.
 */
namespace NorbeNor.Domain.Models
{
    public class SendNotificationResponse
    {
        public string Message { get; set; }
        public string MessageHtml { get; set; }
        public string TrackingId { get; set; }
        public bool WasSent { get; set; } = false;
        public bool WasError { get; set; } = false;
    }
}
