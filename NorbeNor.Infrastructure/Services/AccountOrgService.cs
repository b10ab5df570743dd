/*
 * Reads the organization list from the system management API and turns each entry into an
 * AccountOrg entity. GetAllAsync first gets an API token and attaches it to the injected
 * HttpClient. It then requests the organizations endpoint and copies each entry's fields across
 * one to one.
 */
using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;
using Microsoft.Extensions.Logging;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models.SystemManagementApi;

namespace NorbeNor.Infrastructure.Services
{
    public class AccountOrgService : SystemManagementApiBase
    {
        private readonly HttpClient _httpClient;
        private readonly ILogger<AccountOrgService> _logger;
        private readonly IConfiguration _configuration;
        private string _token = string.Empty;

        public AccountOrgService(HttpClient httpClient, ILogger<AccountOrgService> logger, IConfiguration configuration) : base(configuration, httpClient)
        {
            _httpClient = httpClient;
            _logger = logger;
            _configuration = configuration;
        }

        public async Task<List<AccountOrg>> GetAllAsync()
        {
            // A token is fetched and attached on every call, so the organizations request below
            // goes out with it.
            AddTokenToClient(await GetSysMgmtApiTokenAsync());
            var resp = await _httpClient.GetFromJsonAsyncSafe<OrganizationResponse>("/api/organizations");
            // Only the fields listed here carry over, and the API's id becomes AccountOrgId.
            return resp.data
                .Select(x => new AccountOrg
                {
                    AccountOrgId = x.id,
                    ExternalIdentifier = x.externalIdentifier,
                    FormattedIdentifier = x.formattedIdentifier,
                    InternalName = x.internalName,
                    ExternalName = x.externalName,
                    IsCounty = x.isCounty,
                    IsVendor = x.isVendor,
                    IsState = x.isState
                })
                .ToList();
        }
    }
}
