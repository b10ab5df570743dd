/*
 * Flat alert trigger row that carries the organization's internal name next to the foreign key, so
 * a list can show the name without loading AccountOrg.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Models {

    public class AlertTriggerWithFk : IEntity
    {
        public int AlertTriggerId { get; set; }
        public int FkAlertTriggerAccountOrgId { get; set; }
        /// <summary>
        /// Both names default to empty strings rather than null.
        /// </summary>
        public string InternalTriggerName { get; set; } = string.Empty;
        public string ExternalTriggerName { get; set; } = string.Empty;
        public bool IsEnabled { get; set; }
        public bool IsSubscribable { get; set; }
        //FK AccountOrg
        public string? AccountOrgInternalName { get; set; }
    }

}
