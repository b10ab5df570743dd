using Microsoft.Extensions.Configuration;
using NorbeNor.Domain.Models.SystemManagementApi;
using System.Net.Http.Json;

namespace NorbeNor.Infrastructure.Services;

/// <summary>
/// Derives from SystemManagementApiBase, which supplies the token fetch and the header helper; the
/// same configuration and client are also kept here.
/// </summary>
public class TrackingService(IConfiguration configuration, 
    HttpClient httpClient) : SystemManagementApiBase(configuration, httpClient)
{
    private readonly IConfiguration _configuration = configuration;
	/// <summary>
	/// This is the same HttpClient handed to the base class, so the token header set by
	/// AddTokenToClient applies to the requests sent through it.
	/// </summary>
	private readonly HttpClient _httpClient = httpClient;

	/// <summary>
	/// This pulls back the tracking data from SysMgmt for internal
	/// account
	/// </summary>
	public async Task<TrackingByInternalAccountId> GetSystemTrackingIdByInternalAccountIdAsync(int id)
	{
		// Get Authorization Token
        AddTokenToClient(await GetSysMgmtApiTokenAsync());

		// Retrieve Results
		var resp = await _httpClient.GetFromJsonAsyncSafe<TrackingByInternalAccountIdResponse>($"/api/Tracking/ByInternalAccountId?id={id}", null, nameof(GetSystemTrackingIdByInternalAccountIdAsync))!;

		// Verify Results came back
        if (resp!.succeeded)
		{
            // On success the payload is returned as sent; a success reply with no data is not
            // checked here.
            return resp.data!;
        }

		// Return No Results Found, blank out trackingId
		return new TrackingByInternalAccountId();
	}

    /// <summary>
    /// This pulls back the tracking data from SysMgmt for external
    /// account
    /// </summary>
    public async Task<TrackingByExternalAccountId> GetSystemTrackingIdByExternalAccountIdAsync(int id)
    {
        // Get Authorization Token
        AddTokenToClient(await GetSysMgmtApiTokenAsync());

        // Retrieve Results from SysMgmt
        
        var resp = await _httpClient.GetFromJsonAsyncSafe<TrackingByExternalAccountIdResponse>($"/api/Tracking/ByExternalAccountId?id={id}", null, nameof(GetSystemTrackingIdByExternalAccountIdAsync))!; 

        // Verify Results came back
        if (resp!.succeeded)
        {
            // Same as the internal lookup: a success reply is passed through without checking data
            // for null.
            return resp.data!;
        }

        // Return No Results Found, blank out trackingId
        return new TrackingByExternalAccountId();
    }
}
