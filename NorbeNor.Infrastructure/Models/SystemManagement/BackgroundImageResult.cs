/*
 * Result wrapper for a background image: Succeeded and Messages give the outcome, and Data holds
 * the image's name and optional bytes.
 */
namespace NorbeNor.Infrastructure.Models.SystemManagement;

public class BackgroundImageResult
{
    public ImageResult Data { get; set; } = null!;
    public List<string> Messages { get; set; } = null!;
    public bool Succeeded { get; set; } = false;

    public class ImageResult
    {
        public string ImageName { get; set; } = string.Empty;
        public byte[]? ImageData { get; set; }
    }
}
