/*
 * Wraps a list of SendGridEmailActivityMessage entries under messages.
 */
namespace TwilioTest.Models;

public class SendGridEmailActivityReturn
{
    public List<SendGridEmailActivityMessage> messages { get; set; }
}
