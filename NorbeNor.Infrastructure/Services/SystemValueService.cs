/*
 * Fetches the system values in one category by category id from the system-management API after
 * attaching a token. It returns the response's data list when the call reports success, and a new
 * empty list otherwise.
 */
using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services
{
    public class SystemValueService:  SystemManagementApiBase, ISystemValueService
    {
        private readonly IConfiguration _configuration;
        private readonly HttpClient _httpClient;
        public SystemValueService(IConfiguration configuration, HttpClient httpClient) : base(configuration, httpClient)
        {
            _configuration = configuration;
            _httpClient = httpClient;
        }
        public async Task<List<SystemValue>> GetAllByCategoryIdAsync(int id)
        {
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            var resp = await _httpClient.GetFromJsonAsyncSafe<SystemValueResponse>(path: $"/api/systemvalues/getbycategoryid?categoryid={id}", caller: "GetAllByCategoryIdAsync");


            // Only the succeeded flag is checked before data is handed back to the caller.
            if (resp.succeeded)
            {
                return resp.data;
            }
            return new List<SystemValue>();
        }
    }
}
