/*
 * Groups SystemValue rows under a name within an optional system and value type, with an enabled
 * flag; every link and flag here is nullable.
 */
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemValueCategory : IEntity
    {
        /// <summary>
        /// The value list starts empty, so a new category can take values without null checks.
        /// </summary>
        public SystemValueCategory()
        {
            SystemValue = new List<SystemValue>();
        }

        public int SystemValueCategoryId { get; set; }
        public string? InternalName { get; set; }
        public string? ExternalName { get; set; }
        public bool? IsCategoryEnabled { get; set; }
        public int? FkSystemValueCategorySystemId { get; set; }
        public int? FkSystemValueCategorySystemValueTypeId { get; set; }
        public int? TrackingId { get; set; }

        public virtual SystemTable? FkSystemValueCategorySystem { get; set; }
        public virtual SystemValueType? FkSystemValueCategorySystemValueType { get; set; }
        public virtual ICollection<SystemValue> SystemValue { get; set; }
    }
}
