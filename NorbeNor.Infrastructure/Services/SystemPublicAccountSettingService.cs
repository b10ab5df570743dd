using Microsoft.Extensions.Configuration;
using System.Net.Http.Json;
using System.Text.Json;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services
{
    /// <summary>
    /// Reads and saves per-account ("external user") settings through the system-management API. A
    /// token is attached to the client before each call.
    /// </summary>
    public class SystemPublicAccountSettingService: SystemManagementApiBase, ISystemPublicAccountSettingService
    {
        private readonly IConfiguration _configuration;
        private readonly HttpClient _httpClient;
        public SystemPublicAccountSettingService(IConfiguration configuration, HttpClient httpClient) : base (configuration, httpClient)
        {
            _configuration = configuration;
            _httpClient = httpClient;
        }
        /// <summary>
        /// Returns a new, empty setting when the call fails or does not succeed.
        /// </summary>
        public async Task<SystemPublicAccountSetting> GetAsync(int id)
        {
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            var resp = await _httpClient.GetFromJsonAsyncSafe<ExternalUserSettingResponse>(path: $"/api/externalusersettings/byid?id={id}", caller: "GetAsync");


            if (resp != null && resp.succeeded && resp.data != null)
            {
                return new SystemPublicAccountSetting
                {
                    SystemPublicAccountSettingId = resp.data.id,
                    FkSystemPublicAccountSettingPublicAccountSystemSettingId = resp.data.externalSettingId,
                    FkSystemPublicAccountSettingPublicAccountId = resp.data.publicAccountId,
                    IntValue = resp.data.intValue,
                    VarcharValue = resp.data.varcharValue,
                    BitValue = resp.data.bitValue
                };
            }
            return new SystemPublicAccountSetting();
        }

        /// <summary>
        /// Merges the account's saved settings with every setting defined for the "NorbeNor"
        /// system. Saved rows come first and keep their values; the others are added with no id and
        /// no value.
        /// </summary>
        public async Task<List<SystemPublicAccountSettingWithNames>> GetAllWithNamesByPublicAccountIdAsync(int id)
        {
            List<SystemPublicAccountSettingWithNames> ret = new();

            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            var resp = await _httpClient.GetFromJsonAsyncSafe<ExternalUserSettingsResponse>(path: $"/api/externalusersettings/allbyexternaluserid?id={id}", caller: "GetAllWithNamesByPublicAccountIdAsync");


            if (resp != null && resp.succeeded == true && resp.data != null)
            {
                foreach(var s in resp.data)
                {
                    ret.Add(new SystemPublicAccountSettingWithNames
                    {
                        SystemPublicAccountSettingId = s.id,
                        FkSystemPublicAccountSettingPublicAccountSystemSettingId = s.externalSettingId,
                        InternalName = s.externalSettingInternalName,
                        ExternalName = s.externalSettingExternalName,
                        FkSystemPublicAccountSettingPublicAccountId = s.publicAccountId,
                        IntValue = s.intValue,
                        VarcharValue = s.varcharValue,
                        BitValue = s.bitValue
                    });
                }
            }
            // check if there is any settings from sysmgmt that the registrant hasnt already got from the acc service
            // I cannot overwrite what was already in sysmgmt since it couldve already been updated 
            // i CAN make sure what is CURRENTLY in sysmgmt has a item in the list ret though
            var norbeNorSystemId = await GetSystemIdByInternalNameAsync(DatabaseValues.NorbeNorSystemInternalName);
            // This second call relies on the token that was attached earlier in the method.
            var response = await _httpClient.GetFromJsonAsyncSafe<ExternalSettingsResponse>(path: $"/api/externalsettings/getbysystemid/{norbeNorSystemId}", caller: "GetAllWithNamesByPublicAccountIdAsync");

            if (response != null && response.succeeded == true && response.data is not null)
            {              
                var allSettings = response.data.Select(x => new SystemPublicAccountSettingWithNames()
                {
                    FkSystemPublicAccountSettingPublicAccountSystemSettingId = x.id,
                    InternalName = x.internalName,
                    ExternalName = x.externalName,
                    FkSystemPublicAccountSettingPublicAccountId = id
                }).ToList();

                // go through the list of all settings and only add those that arent already
                // reall necessary to be honest.. but it does save more unnecessary updates after gets
                foreach (var setting in allSettings)
                {
                    // A definition counts as already present only if the setting id, both names
                    // and the account id all match. If a saved row's names differ from the
                    // definition, the definition is added as well, so the same setting id can
                    // appear twice.
                    if (ret.FirstOrDefault(x => x.FkSystemPublicAccountSettingPublicAccountSystemSettingId == setting.FkSystemPublicAccountSettingPublicAccountSystemSettingId && 
                        x.InternalName == setting.InternalName && x.ExternalName == setting.ExternalName && x.FkSystemPublicAccountSettingPublicAccountId == setting.FkSystemPublicAccountSettingPublicAccountId) is null)
                        ret.Add(setting);
                }
            }
            // all settings are returned. both those in the database (updated by the user) and those not in the database 
            return ret;
        }

        /// <summary>
        /// An empty value leaves the value filter out of the query. The value is URL-encoded into the
        /// query string.
        /// </summary>
        public async Task<List<SystemPublicAccountSetting>> GetAllWithNamesByPublicAccountSystemSettingIdAsync(int id, string value = "")
        {
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            var resp = await _httpClient.GetFromJsonAsyncSafe<ExternalUserSettingsResponse>(path: $"/api/externalusersettings/allbysystemsettingid?id={id}{(value != "" ? "&value=" + System.Net.WebUtility.UrlEncode(value): "")}", caller: "GetAllWithNamesByPublicAccountSystemSettingIdAsync");


            if (resp != null && resp.succeeded && resp.data != null)
            {
                List<SystemPublicAccountSetting> ret = new();

                foreach (var s in resp.data)
                {
                    ret.Add(new SystemPublicAccountSetting
                    {
                        SystemPublicAccountSettingId = s.id,
                        FkSystemPublicAccountSettingPublicAccountSystemSettingId = s.externalSettingId,                      
                        FkSystemPublicAccountSettingPublicAccountId = s.publicAccountId,
                        IntValue = s.intValue,
                        VarcharValue = s.varcharValue,
                        BitValue = s.bitValue
                    });
                }
                return ret;
            }
            return new();
        }

        /// <summary>
        /// Inseert/update method. not quite sure how best to name it
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public async Task<bool> AddAsync(SystemPublicAccountSetting obj)
        {
            var body = new ExternalUserSettingsBody()
            {
                Id = 0,
                // we dont have access to the name and description so just pass it the id that can be used to find it and null and everything else null
                SystemSettingId = obj.FkSystemPublicAccountSettingPublicAccountSystemSettingId,
                PublicAccountId = obj.FkSystemPublicAccountSettingPublicAccountId,
                IntValue = obj.IntValue,
                VarcharValue = obj.VarcharValue,
                BitValue = obj.BitValue
            };
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            var resp = await _httpClient.PostAsJsonAsync("/api/externalusersettings/save", body);

            // The body is read only on a success status; an error status returns false.
            var content = resp.IsSuccessStatusCode ? await resp.Content.ReadFromJsonAsync<ApiResponseBase>() : null;

            if (content != null && content.succeeded == true)
                return true;
            return false;
        }

        /// <summary>
        /// Inseert/update method. not quite sure how best to name it
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public async Task<bool> UpdateAsync(SystemPublicAccountSetting obj)
        {
            var body = new ExternalUserSettingsBody()
            {
                Id = obj.SystemPublicAccountSettingId,
                // we dont have access to the name and description so just pass it the id that can be used to find it and null and everything else null
                SystemSettingId = obj.FkSystemPublicAccountSettingPublicAccountSystemSettingId,
                PublicAccountId = obj.FkSystemPublicAccountSettingPublicAccountId,
                IntValue = obj.IntValue,
                VarcharValue = obj.VarcharValue,
                BitValue = obj.BitValue
            };
            AddTokenToClient(await GetSysMgmtApiTokenAsync());

            var resp = await _httpClient.PostAsJsonAsync("/api/externalusersettings/save", body);

            var content = resp.IsSuccessStatusCode ? await resp.Content.ReadFromJsonAsync<ApiResponseBase>() : null;
            if (content != null && content.succeeded == true)
                return true;
            return false;
        }

    }
}
