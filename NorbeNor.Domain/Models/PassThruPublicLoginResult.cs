/*
 * Result holding a URL and a nullable authenticated user id.
 */
namespace NorbeNor.Domain.Models;

public class PassThruPublicLoginResult
{
    public string Url { get; set; }
    public int? AuthenticatedUserId { get; set; }
}
