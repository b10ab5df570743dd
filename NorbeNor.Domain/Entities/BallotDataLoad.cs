/*
 * A staging row for ballot data read from an import file; every field except the key is nullable,
 * so partly filled rows can be stored as read.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class BallotDataLoad : IEntity
    {
        public int BallotDataLoadId { get; set; }
        public int? FileImportId { get; set; }
        public int? VoterId { get; set; }
        public int? BallotId { get; set; }
        public string? BallotStatus { get; set; }
        public string? BallotStatusReason { get; set; }
        public int? CountyId { get; set; }
        public int? ElectionId { get; set; }
    }
}
