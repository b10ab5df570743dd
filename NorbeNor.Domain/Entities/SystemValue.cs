/*
 * One named value within a value category, with value slots and an enabled flag; every field but
 * the key is nullable, so a value can exist without a category.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemValue : IEntity
    {
        public int SystemValueId { get; set; }
        public string? InternalName { get; set; }
        public string? ExternalName { get; set; }
        public bool? IntValue { get; set; }
        public string? VarcharValue { get; set; }
        public bool? BitValue { get; set; }
        public bool? IsValueEnabled { get; set; }
        public int? FkSystemValueSystemValueCategoryId { get; set; }
        public int? TrackingId { get; set; }

        public virtual SystemValueCategory? FkSystemValueSystemValueCategory { get; set; }
    }
}
