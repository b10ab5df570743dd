/*
 * Declares an empty class with no members in its own namespace.
 */
namespace TwilioTest.Models;

public class SendGridEmailActivityMessage
{
}
