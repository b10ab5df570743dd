/*
 * Flattened view that joins an internal account's name and login to its organization's fields, a
 * login URL and two tracking ids, and carries no credential fields.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Models {
    public class InternalAccountWithAccountOrg {
        public int InternalAccountId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Login { get; set; }
        /// <summary>
        /// Matches AccountOrg.AccountOrgId. The organization fields below follow AccountOrg, but
        /// FormattedIdentifier and ExternalName are non-nullable strings here.
        /// </summary>
        public int AccountOrgId { get; set; }
        public int ExternalIdentifier { get; set; }
        public string FormattedIdentifier { get; set; }
        public string InternalName { get; set; }
        public string ExternalName { get; set; }
        public bool IsCounty { get; set; }
        public bool IsVendor { get; set; }
        public bool IsState { get; set; }
        public string LoginUrl { get; set; }
        public int? TrackingId { get; set; }
        public int? SystemTrackingId { get; set; }
    }

}
