/*
 * One message for a subscriber, linked to the election, ballot status, alert trigger and template
 * it came from, with the rendered text and its queue, schedule and send times. Email, text and
 * call each have their own destination, external tracking id and failure flag. The alert data and
 * ballot data rows tied to it appear in the two collections.
 */
using System;
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class Notification : IEntity
    {
        public Notification()
        {
            AlertData = new List<AlertData>();
            BallotData = new List<BallotData>();
        }

        public int NotificationId { get; set; }
        public int FkNotificationSubscriberId { get; set; }
        public int? FkNotificationElectionId { get; set; }
        public int? FkNotificationNotificationTemplateId { get; set; }
        public int? FkNotificationBallotStatusId { get; set; }
        public int? FkNotificationTrackingId { get; set; }
        public string? ExternalBallotId { get; set; }
        public string? Message { get; set; }
        /// <summary>
        /// All three times are nullable, so a notification can exist before it is queued, scheduled
        /// or sent.
        /// </summary>
        public DateTime? DatetimeQueued { get; set; }
        public DateTime? DatetimeSent { get; set; }
        public DateTime? DatetimeScheduledSend { get; set; }
        public string? EmailDestination { get; set; }
        public string? EmailExternalTrackingId { get; set; }
        public bool? IsEmailFailed { get; set; }
        /// <summary>
        /// Text and call destinations are held as long numbers, not strings, so any leading zero or
        /// formatting is lost.
        /// </summary>
        public long? TextDestination { get; set; }
        public string? TextExternalTrackingId { get; set; }
        public bool? IsTextFailed { get; set; }
        public long? CallDestination { get; set; }
        public string? CallExternalTrackingId { get; set; }
        public bool? IsCallFailed { get; set; }
        public int? FkNotificationAlertTriggerId { get; set; }
        public string? ExternalUniqueIdentifier { get; set; }

        public virtual AlertTrigger? FkNotificationAlertTrigger { get; set; }
        public virtual BallotStatus? FkNotificationBallotStatus { get; set; }
        public virtual Election? FkNotificationElection { get; set; }
        public virtual NotificationTemplate? FkNotificationNotificationTemplate { get; set; }
        public virtual Subscriber FkNotificationSubscriber { get; set; } = null!;
        public virtual ICollection<AlertData> AlertData { get; set; }
        public virtual ICollection<BallotData> BallotData { get; set; }
    }
}
