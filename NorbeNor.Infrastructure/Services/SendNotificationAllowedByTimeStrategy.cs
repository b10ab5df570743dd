/*
 * Decides whether a notification may go out now, using a daily sending window and time zone read
 * from the system settings. CanSendNotificationNowAsync calls InitializeAsync first. Until the
 * settings yield a known time zone and two parseable times, every call retries the load and
 * answers false. Once the settings are valid, notifications without a text destination are always
 * allowed, and text ones only inside the window in that zone.
 */
using NorbeNor.Domain.Entities;
using NorbeNor.Infrastructure.Interfaces;
using Microsoft.Extensions.Logging;

namespace NorbeNor.Infrastructure.Services
{
    public class SendNotificationAllowedByTimeStrategy : ISendNotificationAllowedStrategy
    {
        private readonly ILogger _logger;
        private readonly ISystemSettingService _systemSettingsService;

        /// <summary>
        /// A null zone means "not yet loaded". It is set only after both times have parsed, so the
        /// start and end fields are valid whenever it is non-null.
        /// </summary>
        private TimeZoneInfo timeZoneInfo;

        private TimeOnly startTimeOnly;
        private TimeOnly endTimeOnly;

        public SendNotificationAllowedByTimeStrategy(ILogger logger, ISystemSettingService systemSettingsService)
        {
            _logger = logger;
            _systemSettingsService = systemSettingsService;
            timeZoneInfo = default;
            startTimeOnly = default;
            endTimeOnly = default;
        }

        private async Task InitializeAsync()
        {
            if (this.timeZoneInfo == null)
            {
                Domain.Models.SystemSettings norbeNorSettings = null;

                try
                {
                    norbeNorSettings = await _systemSettingsService.GetAllBySystemInternalNameAsObjAsync(DatabaseValues.NorbeNorSystemInternalName);
                    // A zone matches on either its display name or its id. If the settings object
                    // is null, this throws and the catch below logs it.
                    var timeZoneInfoTemp = TimeZoneInfo.GetSystemTimeZones().Where(x => x.DisplayName == norbeNorSettings.TextAlertSendingTimeZone || x.Id == norbeNorSettings.TextAlertSendingTimeZone).FirstOrDefault();

                    if (timeZoneInfoTemp != null)
                    {
                        // TryParse reads the times using the current culture's formats.
                        if (TimeOnly.TryParse(norbeNorSettings.TextAlertSendingStartTime, out startTimeOnly) && TimeOnly.TryParse(norbeNorSettings.TextAlertSendingEndTime, out endTimeOnly))
                            this.timeZoneInfo = timeZoneInfoTemp;
                        else
                            _logger.LogError($"Invalid SystemSettings.TextAlertSendingStartTime: '{{textAlertSendingStartTime}}' or SystemSettings.TextAlertSendingEndTime: '{{textAlertSendingEndTime}}', values.", norbeNorSettings.TextAlertSendingStartTime, norbeNorSettings.TextAlertSendingEndTime);
                    }
                    else
                        _logger.LogError($"Invalid SystemSettings.TextAlertSendingTimeZone value: {{textAlertSendingTimeZone}}.", norbeNorSettings?.TextAlertSendingTimeZone);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"Error occurred when attempting to send queued notifications: {{timeZoneNameSettingsValue}}, {{startTimeSettingsValue}}, {{endTimeSettingsValue}}", norbeNorSettings?.TextAlertSendingTimeZone, norbeNorSettings?.TextAlertSendingStartTime, norbeNorSettings?.TextAlertSendingEndTime);
                }
            }
        }

        public async Task<bool> CanSendNotificationNowAsync(Notification notification)
        {
            await InitializeAsync();
            if (timeZoneInfo == null)
                return false;

            if (!notification.TextDestination.HasValue)
                return true;

            // The current UTC time is converted to the zone's local time, and both ends of the
            // window are inclusive. With 08:00–21:00, 21:00 passes and 07:59 does not; with
            // 22:00–06:00, 23:00 and 05:00 pass and 12:00 does not.
            var timeZoneNow = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZoneInfo);
            // A window whose end is before its start runs across midnight.
            return startTimeOnly <= endTimeOnly
                ? timeZoneNow.TimeOfDay.Ticks >= startTimeOnly.Ticks && timeZoneNow.TimeOfDay.Ticks <= endTimeOnly.Ticks
                : timeZoneNow.TimeOfDay.Ticks >= startTimeOnly.Ticks || timeZoneNow.TimeOfDay.Ticks <= endTimeOnly.Ticks;
        }
    }
}
