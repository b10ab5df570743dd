/*
 * Entity for a kind of notification, identified by InternalName, with a localization key derived
 * from that name and a collection of the templates of this type.
 */
using System;
using System.Collections.Generic;

using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class NotificationType : IEntity
    {
        public int NotificationTypeId { get; set; }
        public string InternalName { get; set; }

        /// <summary>
        /// Computed on each read and never stored; InternalName "X" gives "NotificationType-X", and
        /// a null InternalName gives "NotificationType-" because concatenation treats null as
        /// empty.
        /// </summary>
        public string LocalizedNameIdentifier
        {
            get
            {
                return "NotificationType-" + InternalName;
            }
        }

        [Obsolete("DO NOT USE - Use localization via LocalizedNameIdentifier")]
        public string ExternalName { get; set; }
        public int? FkNotificationTypeTrackingId { get; set; }
        /// <summary>
        /// Starts as an empty list.
        /// </summary>
        public virtual ICollection<NotificationTemplate> NotificationTemplate { get; set; } = new List<NotificationTemplate>();
    }
}
