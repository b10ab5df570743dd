/*
 * Stores notifications through the EF Core context, lists recently sent ones with an optional
 * organisation filter, and delivers them by email, text and voice call through
 * SendNotificationService. SendAsync is the single send path: it builds one request body and calls
 * each channel whose destination is set. It then writes each channel's tracking id and failure
 * flag onto the entity, stamps the send time and saves through UpdateAsync or the base AddAsync.
 * SendQueuedAsync passes it every unsent notification that is due, gated by a time-based strategy.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using NorbeNor.Domain.Entities;
using NorbeNor.Domain.Models;
using NorbeNor.Domain.Models.SystemManagementApi;
using NorbeNor.Infrastructure.Data;
using NorbeNor.Infrastructure.Interfaces;

namespace NorbeNor.Infrastructure.Services
{
    public class NotificationService : ServiceBase<Notification>, INotificationService
    {
        private readonly ILogger<NotificationService> _logger;
        private readonly IPublicAccountService _publicAccountService;
        private readonly ISystemSettingService _systemSettingService;
        private readonly SendNotificationService _sendNotificationService;

        public NotificationService(NorbeNorContext dbContext, ILogger<NotificationService> logger, IPublicAccountService publicAccountService, ISystemSettingService systemSettingService, SendNotificationService sendNotificationService) : base(dbContext, dbContext.Notification)
        {
            _logger = logger;
            _publicAccountService = publicAccountService;
            _systemSettingService = systemSettingService;
            _sendNotificationService = sendNotificationService;
        }

        /// <summary>
        /// Matches a notification by its NotificationId for the base class.
        /// </summary>
        protected override IQueryable<Notification> IdQuery(int id)
            => DbContext.Notification.Where(x => x.NotificationId == id);

        /// <summary>
        /// Returns Notifications that are not system generated (user generated only) and filters again if an account Org is passed.
        /// </summary>
        public async Task<List<Notification>> GetAllAsync(int forLastDays, int? accountOrgId = null)
        {
            // The window counts today as one day, e.g. forLastDays 7 keeps items sent from six
            // days before today's UTC midnight onward, as send times are UTC; only sent
            // notifications are included.
            var allNotifications = await DbContext.Notification
                .Where(x => x.DatetimeSent != null && x.DatetimeSent >= DateTime.UtcNow.Date.AddDays(-forLastDays + 1))
                .ToListAsync();

            // With an organisation id, a notification that has a template is kept when the
            // template's organisation matches. One without a template is kept when its
            // subscriber's public account organisation matches. Template matches come first in the
            // result, then subscriber matches, rather than query order.
            if (accountOrgId != null)
            {
                var accessibleNotifications = new List<Notification>();

                foreach (var notification in allNotifications.Where(a => a.FkNotificationNotificationTemplateId != null))
                {
                    // One template query runs per notification, and a missing template drops the
                    // notification.
                    var notificationTemplate = await DbContext.NotificationTemplate
                       .FirstOrDefaultAsync(_ => _.NotificationTemplateId == notification.FkNotificationNotificationTemplateId);

                    if (notificationTemplate != null && notificationTemplate.FkNotificationTemplateAccountOrgId == accountOrgId)
                    {
                        accessibleNotifications.Add(notification);
                    }
                }

                foreach (var notification in allNotifications.Where(a => a.FkNotificationNotificationTemplateId == null))
                {
                    var subscriber = await DbContext.Subscriber
                        .FirstOrDefaultAsync(_ => _.SubscriberId == notification.FkNotificationSubscriberId);

                    // A notification whose subscriber or public account is not found is left out.
                    if (subscriber != null)
                    {
                        var publicAccount = await _publicAccountService
                            .GetByIdAsync(subscriber.FkSubscriberIdPublicAccountId);

                        if (publicAccount != null && publicAccount.FkPublicAccountAccountOrgId == accountOrgId)
                        {
                            accessibleNotifications.Add(notification);
                        }
                    }
                }

                return accessibleNotifications;
            }

            // Without an organisation id, every sent notification in the window is returned,
            // whether or not it has a template.
            return allNotifications;
        }

        /// <summary>
        /// Updates the supplied Notification and if it doesn't exist will create it.
        /// </summary>
        public override async Task<Notification> UpdateAsync(Notification obj)
        {
            // Local searches only the entities this context already tracks, without a database
            // query. Attaching obj while another instance with the same key is tracked would make
            // EF Core throw, so the values are copied onto the tracked instance instead.
            var existingEntity = DbContext.Notification.Local.FirstOrDefault(e => e.NotificationId == obj.NotificationId);

            if (existingEntity != null)
            {
                DbContext
                    .Entry(existingEntity)
                    .CurrentValues
                    .SetValues(obj);
            }
            else
            {
                DbContext.Notification.Update(obj);
            }

            await DbContext.SaveChangesAsync();

            // The argument is returned; in the copy branch, values set during saving land on the
            // tracked instance, not on obj.
            return obj;
        }

        /// <summary>
        /// A channel needs verifying when its tracking id is neither null nor empty and its failure
        /// flag is still null; any one of the three channels is enough.
        /// </summary>
        public Task<List<Notification>> GetNotificationsNeedingVerifiedAsync() 
            => DbContext.Notification
                .Where(x => (x.TextExternalTrackingId != null && x.TextExternalTrackingId != "" && x.IsTextFailed == null)
                         || (x.CallExternalTrackingId != null && x.CallExternalTrackingId != "" && x.IsCallFailed == null)
                         || (x.EmailExternalTrackingId != null && x.EmailExternalTrackingId != "" && x.IsEmailFailed == null))
                .ToListAsync();

        public async Task<Dictionary<string, SendNotificationResponse>> SendAsync(Notification notification, ISendNotificationAllowedStrategy? sendNotificationAllowedStrategy = null)
        {
            var responses = new Dictionary<string, SendNotificationResponse>();
            // Settings are loaded on every call, even when the strategy then declines.
            var systemSettings = await _systemSettingService.GetAllBySystemInternalNameAsObjAsync(DatabaseValues.NorbeNorSystemInternalName);

            // With no strategy the notification is sent at once. When the strategy declines,
            // nothing is sent or saved, the dictionary comes back empty and DatetimeSent stays
            // null, so the queued run picks it up again.
            if (sendNotificationAllowedStrategy == null || await sendNotificationAllowedStrategy.CanSendNotificationNowAsync(notification))
            {
                // One body serves every channel, and the message gets the sender name as a prefix,
                // e.g. MessageFromName "Town Hall" and message "Road closed" give "Town Hall: Road
                // closed".
                var sendBody = new SendNotificationRequest
                {
                    Email = notification.EmailDestination,
                    Message = systemSettings.MessageFromName + ": " + notification.Message
                };

                // Email is skipped for null or empty addresses, while text and call are skipped
                // only when their destination is null.
                if (!string.IsNullOrEmpty(notification.EmailDestination))
                {
                    // An exception from any channel skips the save below, so tracking ids already
                    // written for earlier channels stay only in memory.
                    var response = await _sendNotificationService.SendEmailAsync(sendBody);

                    notification.EmailExternalTrackingId = response.TrackingId;
                    notification.IsEmailFailed = !response.WasSent;

                    responses.Add("Email", response);
                }

                if (notification.TextDestination != null)
                {
                    // The call destination overwrites PhoneNumber below, and Email stays set on
                    // the text and call requests.
                    sendBody.PhoneNumber = $"{notification.TextDestination}";
                    var response = await _sendNotificationService.SendSmsAsync(sendBody);

                    notification.TextExternalTrackingId = response.TrackingId;
                    notification.IsTextFailed = !response.WasSent;

                    responses.Add("Text", response);
                }

                if (notification.CallDestination != null)
                {
                    sendBody.PhoneNumber = $"{notification.CallDestination}";
                    var response = await _sendNotificationService.SendVoiceCallAsync(sendBody);

                    notification.CallExternalTrackingId = response.TrackingId;
                    notification.IsCallFailed = !response.WasSent;

                    // The keys are Email, Text and Voice, and each appears only if that channel
                    // was attempted.
                    responses.Add("Voice", response);
                }

                // Save info about the rest of the notification and get the tracking or message sid from Twilio & SendGrid
                notification.DatetimeSent = DateTime.UtcNow;
                // An existing queued time is kept, so only a notification that was never queued
                // gets the send time here.
                notification.DatetimeQueued ??= DateTime.UtcNow;

                // We don't want to duplicate the send trackers below.
                if (notification.NotificationId != 0)
                {
                    await UpdateAsync(notification);
                }
                else
                {
                    // A zero id means the entity has not been stored yet, so it is added;
                    // otherwise UpdateAsync handles both tracked and untracked instances.
                    await AddAsync(notification);
                }
            }

            return responses;
        }

        public async Task SendQueuedAsync()
        {
            _logger.LogInformation("Sending Queued Notifications.");

            // One strategy instance is shared by every notification in this run.
            var strategy = new SendNotificationAllowedByTimeStrategy(_logger, _systemSettingService);

            try
            {
                // Due means unsent and either unscheduled or scheduled before now in UTC. A
                // failure in this query is caught by the outer handler, so the run ends without
                // throwing.
                var notificationsToSend = await DbContext.Notification
                    .Where(x => x.DatetimeSent == null &&
                        (x.DatetimeScheduledSend == null || x.DatetimeScheduledSend < DateTime.UtcNow))
                    .ToListAsync();

                // Sends run one at a time; an exception is logged and the loop goes on, leaving
                // that notification for the next run because its DatetimeSent is still null.
                foreach (var notification in notificationsToSend)
                {
                    try
                    {
                        await SendAsync(notification, strategy);
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Error occurred when attempting to send queued notification {NotificationId}.", notification.NotificationId);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error occurred when attempting to send queued notifications.");
            }
        }
    }
}
