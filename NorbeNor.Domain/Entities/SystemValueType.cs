/*
 * A named value type shared by internal and public account setting definitions and by value
 * categories; each of the three collections lists the rows that reference it and starts empty, so
 * no null checks are needed before adding.
 */
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemValueType : IEntity
    {
        public SystemValueType()
        {
            InternalAccountSystemSetting = new List<InternalAccountSystemSetting>();
            PublicAccountSystemSetting = new List<PublicAccountSystemSetting>();
            SystemValueCategory = new List<SystemValueCategory>();
        }

        public int SystemValueTypeId { get; set; }
        public string? InternalName { get; set; }
        public string? ExternalName { get; set; }

        public virtual ICollection<InternalAccountSystemSetting> InternalAccountSystemSetting { get; set; }
        public virtual ICollection<PublicAccountSystemSetting> PublicAccountSystemSetting { get; set; }
        public virtual ICollection<SystemValueCategory> SystemValueCategory { get; set; }
    }
}
