/*
 * Two flat rows, one for system value categories and one for system values. Each carries joined
 * names that are not columns of its own table.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Models {

    public class SystemValueCategoryWithFK
    {
        public int SystemValueCategoryId { get; set; }
        public string InternalName { get; set; }
        public string ExternalName { get; set; }
        public bool? IsCategoryEnabled { get; set; }
        /// <summary>
        /// Both foreign keys are nullable, so a category row may have no system or value type id.
        /// </summary>
        public int? FkSystemValueCategorySystemId { get; set; }
        public int? FkSystemValueCategorySystemValueTypeId { get; set; }
        //FK - NOT IN TABLE
        public string SystemValueTypeInternalName { get; set; }
        public int? TrackingId { get; set; }
    }
    public class SystemValueWithFK
    {
        public int SystemValueId { get; set; }
        public string InternalName { get; set; }
        public string ExternalName { get; set; }
        public int? IntValue { get; set; }
        public string VarcharValue { get; set; }
        public bool? BitValue { get; set; }
        public bool? IsValueEnabled { get; set; }
        /// <summary>
        /// A nullable link to the category. The joined CategoryId below is a non-nullable int that
        /// defaults to 0 when it is not set.
        /// </summary>
        public int? FkSystemValueSystemValueCategoryId { get; set; }
        public int? TrackingId { get; set; }
        //FKs - NOT IN TABLE
        public int CategoryId { get; set; }
        public string CategoryInternalName { get; set; }
        public string CategoryExternalName { get; set; }
        public int ValueTypeId { get; set; }
        public string ValueTypeInternalName { get; set; }
        public string ValueTypeExternalName { get; set; }
    }

}
