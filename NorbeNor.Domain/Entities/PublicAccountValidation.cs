/*
 * Holds identity details for a registrant: county, names, Ssn and Ssn4, tribal and state ids, and
 * date or year of birth, valid between ValidFrom and ValidTo.
 */
using System;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class PublicAccountValidation : IEntity
    {
        public int PublicAccountValidationId { get; set; }
        public int? RegistrantId { get; set; }
        public int? ExternalCountyId { get; set; }
        public string? CountyName { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Ssn { get; set; }
        public string? Ssn4 { get; set; }
        public string? TribalId { get; set; }
        public string? StateId { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public int? YearOfBirth { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
    }
}
