/*
 * Upload request holding the uploader, optional account and tracking ids, the file as a string,
 * its data type, and a RetrieveDataFromAvid flag that defaults to false.
 */
namespace NorbeNor.Domain.Models;

public class UploadFile
{
    public bool RetrieveDataFromAvid { get; set; } = false;
    public string UploadedBy { get; set; }
    public int? InternalAccountId { get; set; }
    public string UploadedFile { get; set; }  
    public string DataFileType { get; set; }
    public int? TrackingId { get; set; }
}
