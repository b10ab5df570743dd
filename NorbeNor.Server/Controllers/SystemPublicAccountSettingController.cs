/*
 * Reads and saves a public account's preference settings through
 * ISystemPublicAccountSettingService. Saving turns each posted SystemPublicAccountSettingWithNames
 * into a plain SystemPublicAccountSetting and sends the settings one at a time, adding or updating
 * by id.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/systempublicaccountsetting")]
public class SystemPublicAccountSettingController(ISystemPublicAccountSettingService settings) : ControllerBase
{
    [HttpGet("get-with-names-by-pa-id/{publicAccountId:int}")]
    public Task<List<SystemPublicAccountSettingWithNames>> GetWithNames(int publicAccountId) => settings.GetAllWithNamesByPublicAccountIdAsync(publicAccountId);

    /// <summary>
    /// Adds each posted setting that has no id yet and updates the others.
    /// </summary>
    [HttpPost("save-prefs/{publicAccountId:int}")]
    public async Task<bool> SavePrefs(int publicAccountId, List<SystemPublicAccountSettingWithNames> preferences)
    {
        var saved = true;
        foreach (var preference in preferences)
        {
            // The account id comes from the route, not the body, so every saved row is tied to
            // that account; the posted model's name fields are dropped.
            var setting = new SystemPublicAccountSetting
            {
                SystemPublicAccountSettingId = preference.SystemPublicAccountSettingId,
                FkSystemPublicAccountSettingPublicAccountSystemSettingId = preference.FkSystemPublicAccountSettingPublicAccountSystemSettingId,
                FkSystemPublicAccountSettingPublicAccountId = publicAccountId,
                IntValue = preference.IntValue,
                VarcharValue = preference.VarcharValue,
                BitValue = preference.BitValue
            };
            // &= evaluates both sides, so one failed save does not stop the rest: with three
            // preferences where the second fails, all three are still sent and the result is
            // false.
            saved &= setting.SystemPublicAccountSettingId == 0 ? await settings.AddAsync(setting) : await settings.UpdateAsync(setting);
        }
        // An empty list sends nothing and returns true.
        return saved;
    }
}
