/*
 * A public user account within an account organisation, linked to a registrant, with login,
 * password hash and salt, verified and disabled flags, and timestamps. Its sign-ins, system access
 * grants, per-account setting values and tracking rows are held as collections.
 */
using System;
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class PublicAccount : IEntity
    {
        /// <summary>
        /// All four collections start empty, so rows can be added to a new account without null
        /// checks.
        /// </summary>
        public PublicAccount()
        {
            PublicAccountSignin = new List<PublicAccountSignin>();
            SystemAccessPublicAccount = new List<SystemAccessPublicAccount>();
            SystemPublicAccountSetting = new List<SystemPublicAccountSetting>();
            SystemTracking = new List<SystemTracking>();
        }

        public int PublicAccountId { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Login { get; set; }
        public string? PasswordHash { get; set; }
        public string? PasswordSalt { get; set; }
        public bool IsAccountDisabled { get; set; }
        public bool IsVerified { get; set; }
        /// <summary>
        /// Non-nullable, so an account that never signed in still holds a date, DateTime.MinValue
        /// unless set.
        /// </summary>
        public DateTime LastLogin { get; set; }
        public DateTime CreatedDatetime { get; set; }
        public int FkPublicAccountAccountOrgId { get; set; }
        public int FkPublicAccountRegistrantId { get; set; }
        public int? TrackingId { get; set; }

        public virtual AccountOrg FkPublicAccountAccountOrg { get; set; } = null!;
        public virtual ICollection<PublicAccountSignin> PublicAccountSignin { get; set; }
        public virtual ICollection<SystemAccessPublicAccount> SystemAccessPublicAccount { get; set; }
        public virtual ICollection<SystemPublicAccountSetting> SystemPublicAccountSetting { get; set; }
        public virtual ICollection<SystemTracking> SystemTracking { get; set; }
    }
}
