/*
 * Token reply from the management API. It has the same envelope fields as ApiResponseBase without
 * deriving from it, and its data holds an access token, a refresh token and the refresh token's
 * expiry.
 */
namespace NorbeNor.Domain.Models;
public class SystemManagementBearerTokenData
{
    public string token { get; set; }
    public string refreshToken { get; set; }
    public DateTime refreshTokenExpiryTime { get; set; }
}
public class SystemManagementBearerTokenReturn
{
    public SystemManagementBearerTokenData data { get; set; }
    public string[] messages { get; set; }
    public bool succeeded { get; set; }
}
