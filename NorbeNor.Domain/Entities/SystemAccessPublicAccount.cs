/*
 * Same shape for public accounts: each row pairs a public account with a system, and
 * IsAccessEnabled turns access on or off while the row remains.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class SystemAccessPublicAccount : IEntity
    {
        public int SystemAccessPublicAccountId { get; set; }
        public int FkSystemAccessPublicAccountPublicAccountId { get; set; }
        public int FkSystemAccessPublicAccountSystemId { get; set; }
        public bool IsAccessEnabled { get; set; }

        public virtual PublicAccount FkSystemAccessPublicAccountPublicAccount { get; set; } = null!;
        public virtual SystemTable FkSystemAccessPublicAccountSystem { get; set; } = null!;
    }
}
