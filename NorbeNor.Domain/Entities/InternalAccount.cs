/*
 * Staff login account tied to one organization. It holds credentials, login and MFA state, an API
 * key and validity dates, with navigation collections for roles, sign-ins, system access, settings
 * and tracking.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class InternalAccount : IEntity
    {
        public int InternalAccountId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Login { get; set; }
        /// <summary>
        /// Hash and salt are kept as separate strings, and this type does no hashing itself.
        /// </summary>
        public string PasswordHash { get; set; }
        public string PasswordSalt { get; set; }
        public bool IsAccountDisabled { get; set; }
        public DateTime LastLogin { get; set; }
        public DateTime CreatedDatetime { get; set; }
        /// <summary>
        /// Foreign key to AccountOrg.AccountOrgId. It is a non-nullable int, so it always holds an
        /// organization id, which is reached through FkInternalAccountAccountOrg.
        /// </summary>
        public int FkInternalAccountAccountOrgId { get; set; }
        public DateTime? PasswordExpirationDate { get; set; }
        public int? TrackingId { get; set; }
        /// <summary>
        /// Nullable, so callers must handle null separately from true and false.
        /// </summary>
        public bool? IsMfaEnabled { get; set; }
        public string? MfaSecret { get; set; }
        public Guid? ApiKey { get; set; }
        /// <summary>
        /// ValidFrom and ValidTo are non-nullable DateTime values, so they hold DateTime.MinValue
        /// until they are set.
        /// </summary>
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        //FK
        public virtual AccountOrg FkInternalAccountAccountOrg { get; set; }
        /// <summary>
        /// Each collection starts as an empty list, not null.
        /// </summary>
        public virtual ICollection<InternalAccountRole> InternalAccountRole { get; set; } = new List<InternalAccountRole>();
        public virtual ICollection<InternalAccountSignin> InternalAccountSignin { get; set; } = new List<InternalAccountSignin>();
        public virtual ICollection<SystemAccessInternalAccount> SystemAccessInternalAccount { get; set; } = new List<SystemAccessInternalAccount>();
        public virtual ICollection<SystemInternalAccountSetting> SystemInternalAccountSetting { get; set; } = new List<SystemInternalAccountSetting>();
        public virtual ICollection<SystemTracking> SystemTracking { get; set; } = new List<SystemTracking>();
        public virtual ICollection<SystemUserRole> SystemUserRole { get; set; } = new List<SystemUserRole>();
    }
}
