/*
 * Tracks one uploaded data file through upload, format validation and conversion. It keeps the
 * path, uploader, timestamps, result flags and error messages for each step, plus the alert and
 * ballot rows tied to it.
 */
using System;
using System.Collections.Generic;
using NorbeNor.Domain.Common;

namespace NorbeNor.Domain.Entities
{
    public class FileImport : IEntity
    {
        public FileImport()
        {
            AlertData = new List<AlertData>();
            BallotData = new List<BallotData>();
        }

        public int FileImportId { get; set; }
        public int? FkFileImportTrackingId { get; set; }
        public string? ValidationErrorMessage { get; set; }
        public string? DataFileType { get; set; }
        public string? Filepath { get; set; }
        public string? Filename { get; set; }
        public string? UploadedBy { get; set; }
        public DateTime UploadedDatetime { get; set; }
        /// <summary>
        /// These nullable flags let each step be recorded as true, false or not set, so a missing
        /// result is distinct from a failure.
        /// </summary>
        public bool? IsValidFormat { get; set; }
        public DateTime? ConversionDatetime { get; set; }
        public bool? IsConversionSuccessful { get; set; }
        public bool? IsConversionFailed { get; set; }
        public string? FormatErrorMessage { get; set; }
        public string? ConversionErrorMessage { get; set; }
        /// <summary>
        /// Optional link to the internal account behind the upload, kept apart from the free-text
        /// UploadedBy.
        /// </summary>
        public int? FkFileImportInternalAccountId { get; set; }

        public virtual ICollection<AlertData> AlertData { get; set; }
        public virtual ICollection<BallotData> BallotData { get; set; }
    }
}
