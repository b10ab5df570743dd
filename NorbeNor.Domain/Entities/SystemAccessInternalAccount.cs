/*
 * Grants or withholds one internal account's access to one system; IsAccessEnabled switches the
 * grant on or off without removing the row.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemAccessInternalAccount : IEntity
    {
        public int SystemAccessInternalAccountId { get; set; }
        public int FkSystemAccessInternalAccountId { get; set; }
        public int FkSystemAccessSystemId { get; set; }
        public bool IsAccessEnabled { get; set; }

        public virtual InternalAccount FkSystemAccessInternalAccount { get; set; } = null!;
        public virtual SystemTable FkSystemAccessSystem { get; set; } = null!;
    }
}
