/*
 * Reads, sends and counts notifications. The dashboard fetches the window's notifications once and
 * counts them three ways per channel. It then walks the subscribers' public accounts and reads
 * each account's settings to tally preferred languages.
 */
using Microsoft.AspNetCore.Mvc;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Infrastructure.Interfaces;
using NorbeNor.Shared;

namespace NorbeNor.Server.Controllers;

[ApiController]
[Route("api/notification")]
public class NotificationController(INotificationService notifications) : ControllerBase
{
    [HttpGet("get/{id:int}")]
    public Task<Notification?> Get(int id) => notifications.GetAsync(id);

    /// <summary>
    /// The staff dashboard's counts: the notifications sent in the last days (for one organization,
    /// or all when it is -1) by channel, delivered and failed, and the subscribers by alerts language.
    /// </summary>
    [HttpGet("dashboard")]
    public async Task<object> Dashboard(int forLastDays, int accountOrgId, [FromServices] ISubscriberService subscribers,
        [FromServices] IPublicAccountService publicAccounts, [FromServices] ISystemPublicAccountSettingService accountSettings)
    {
        // An organization id of -1 is passed on as null, which stands for all organizations both
        // in the notification query and in the account filter below.
        var orgId = accountOrgId == -1 ? (int?)null : accountOrgId;
        var sent = await notifications.GetAllAsync(forLastDays, orgId);
        // A notification counts for email when its email destination is non-empty, and for text or
        // call when that destination is non-null. The predicate receives the channel's failed
        // flag, so a null flag counts as sent but neither delivered nor failed. For example, flags
        // of null, false and true give 3 sent, 1 delivered and 1 failed.
        object Count(Func<Notification, bool?, bool> counts) => new
        {
            email = sent.Count(n => !string.IsNullOrEmpty(n.EmailDestination) && counts(n, n.IsEmailFailed)),
            text = sent.Count(n => n.TextDestination != null && counts(n, n.IsTextFailed)),
            call = sent.Count(n => n.CallDestination != null && counts(n, n.IsCallFailed))
        };

        // With no subscribers, the account service is not called; duplicate registrant ids are
        // passed on as they are.
        var registrantIds = (await subscribers.GetAllAsync()).Select(s => (int?)s.FkSubscriberIdRegistrantId).ToArray();
        var accounts = registrantIds.Length == 0 ? [] : (await publicAccounts.GetAllAsync(registrantIds)).Where(a => orgId == null || a.FkPublicAccountAccountOrgId == orgId);
        var languages = new Dictionary<string, int>();
        // Each account costs one settings query, so the work grows with the number of subscriber
        // accounts.
        foreach (var account in accounts)
        {
            var language = (await accountSettings.GetAllWithNamesByPublicAccountIdAsync(account.PublicAccountId)).SetPreferencesByAccountSettingsList().preferredLanguage;
            // Accounts with a null or empty preferred language are counted under none.
            language = string.IsNullOrEmpty(language) ? "none" : language;
            languages[language] = languages.GetValueOrDefault(language) + 1;
        }

        // The result holds sent, delivered and failed, each with email, text and call counts, plus
        // languages mapping each language to its number of accounts.
        return new { sent = Count((_, _) => true), delivered = Count((_, failed) => failed == false), failed = Count((_, failed) => failed == true), languages };
    }

    [HttpPost("send")]
    public Task<Dictionary<string, SendNotificationResponse>> Send(Notification notification) => notifications.SendAsync(notification);
}
