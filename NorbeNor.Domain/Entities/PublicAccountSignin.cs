/*
 * One sign-in attempt by a public account with its time, success flag and the address, location
 * and browser seen; fewer client details than the internal account sign-in.
 */
using System;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class PublicAccountSignin : IEntity
    {
        public int PublicAccountSigninId { get; set; }
        public int FkPublicAccountSigninPublicAccountId { get; set; }
        public string? IpAddress { get; set; }
        public string? Location { get; set; }
        public string? Browser { get; set; }
        public DateTime SigninDatetime { get; set; }
        public bool IsSuccessfulLogin { get; set; }

        public virtual PublicAccount FkPublicAccountSigninPublicAccount { get; set; } = null!;
    }
}
