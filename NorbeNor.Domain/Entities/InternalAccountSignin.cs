/*
 * Records one sign-in attempt by an internal account, whether it succeeded, and the client details
 * seen with it: address, browser, device, operating system and location fields.
 */
using System;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class InternalAccountSignin : IEntity
    {
        public int InternalAccountSigninId { get; set; }
        public int FkInternalAccountSigninInternalAccountId { get; set; }
        public string? IpAddress { get; set; }
        public string? Location { get; set; }
        public string? Browser { get; set; }
        public DateTime SigninDatetime { get; set; }
        public bool IsSuccessfulLogin { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string? Region { get; set; }
        public string? TimeZone { get; set; }
        public string? Device { get; set; }
        public string? OperatingSystem { get; set; }
        /// <summary>
        /// Nullable, so a row can leave the account's active state unrecorded.
        /// </summary>
        public bool? ActiveAccount { get; set; }

        public virtual InternalAccount FkInternalAccountSigninInternalAccount { get; set; } = null!;
    }
}
