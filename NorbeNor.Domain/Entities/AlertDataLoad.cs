/*
 * A flat staging row for alert data read from an import file, holding raw ids and the trigger name
 * as text rather than navigations.
 */
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class AlertDataLoad : IEntity
    {
        public int AlertDataLoadId { get; set; }
        public int FileImportId { get; set; }
        public int VoterId { get; set; }
        public int CountyId { get; set; }
        public string? AlertTrigger { get; set; }
        public string? UniqueIdentifier { get; set; }
    }
}
