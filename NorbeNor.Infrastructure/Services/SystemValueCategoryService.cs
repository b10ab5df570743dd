/*
 * Fetches one value category by name from the system-management API after attaching a token. It
 * returns the API response itself when that response reports success, and a new empty
 * ValueCategoryResponse otherwise.
 */
using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services
{
    public class SystemValueCategoryService : SystemManagementApiBase, ISystemValueCategoryService
    {
        private readonly IConfiguration _configuration;
        private readonly HttpClient _httpClient;
        public SystemValueCategoryService(IConfiguration configuration, HttpClient httpClient) : base(configuration, httpClient)
        {
            _configuration = configuration;
            _httpClient = httpClient;
        }
        public async Task<ValueCategoryResponse> GetByInternalNameAsync(string internalName)
        {
            AddTokenToClient(await GetSysMgmtApiTokenAsync());


            // internalName is appended to the path by plain concatenation, without URL encoding.
            var resp = await _httpClient.GetFromJsonAsyncSafe<ValueCategoryResponse>(path: "/api/valuecategories/getbycategoryname/" + internalName, caller: "GetByInternalNameAsync");
     

            if (resp.succeeded)
            {
                return resp;
            }
            return new ValueCategoryResponse();
        }
    }
}
