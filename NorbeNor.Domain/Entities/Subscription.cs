/*
 * Entity for a subscriber's subscription to one notification type, with flags for email, text and
 * phone delivery. Every property except FkSubscriptionTrackingId stores into a private field
 * through SetProperty, inherited from NotifyPropertyChangedEntity, so both scalar and navigation
 * assignments go through that base-class handling.
 */
using NorbeNor.Domain.Common;
using NorbeNor.Domain.Models;

namespace NorbeNor.Domain.Entities
{
    public class Subscription : NotifyPropertyChangedEntity, IEntity
    {
        private int _subscriptionId;
        private int _fkSubscriptionSubscriberId;
        private int _fkSubscriptionNotificationTypeId;
        private bool? _isSendEmail;
        private bool? isSendText;
        private bool _isCallPhone;
        private NotificationType _fkSubscriptionNotificationType;
        private Subscriber _fkSubscriptionSubscriber;

        public int SubscriptionId { get => _subscriptionId; set => SetProperty(ref _subscriptionId, value); }
        public int FkSubscriptionSubscriberId { get => _fkSubscriptionSubscriberId; set => SetProperty(ref _fkSubscriptionSubscriberId, value); }
        public int FkSubscriptionNotificationTypeId { get => _fkSubscriptionNotificationTypeId; set => SetProperty(ref _fkSubscriptionNotificationTypeId, value); }
        /// <summary>
        /// Email and text flags are nullable, so each can be unset as well as true or false, while
        /// IsCallPhone is a plain bool that defaults to false.
        /// </summary>
        public bool? IsSendEmail { get => _isSendEmail; set => SetProperty(ref _isSendEmail, value); }
        public bool? IsSendText { get => isSendText; set => SetProperty(ref isSendText, value); }
        public bool IsCallPhone { get => _isCallPhone; set => SetProperty(ref _isCallPhone, value); }
        public virtual NotificationType FkSubscriptionNotificationType { get => _fkSubscriptionNotificationType; set => SetProperty(ref _fkSubscriptionNotificationType, value); }

        /// <summary>
        /// A plain auto-property, so unlike the other members its assignments do not pass through
        /// SetProperty.
        /// </summary>
        public int? FkSubscriptionTrackingId { get; set; }
        public virtual Subscriber FkSubscriptionSubscriber { get => _fkSubscriptionSubscriber; set => SetProperty(ref _fkSubscriptionSubscriber, value); }
    }
}
