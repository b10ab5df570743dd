/*
 * Organization record holding identifying numbers and names, three type flags and two navigation
 * collections that reach the internal and public accounts linked to it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    /// <summary>
    /// Both collections start as empty lists rather than null, so callers can add to them or loop
    /// over them before anything is loaded.
    /// </summary>
    public class AccountOrg : IEntity
    {
        public int AccountOrgId { get; set; }
        public int ExternalIdentifier { get; set; }
        public string? FormattedIdentifier { get; set; }
        public string InternalName { get; set; }
        public string? ExternalName { get; set; }
        public bool IsCounty { get; set; }
        public bool IsVendor { get; set; }
        public bool IsState { get; set; }
        public int? TrackingId { get; set; }
        //FK
        public virtual ICollection<InternalAccount> InternalAccount { get; set; } = new List<InternalAccount>();
        public virtual ICollection<PublicAccount> PublicAccount { get; set; } = new List<PublicAccount>();
    }


}
