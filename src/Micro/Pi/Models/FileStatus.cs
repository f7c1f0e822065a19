/*
 * A file's stages, each followed by its failure, ending in Done (6).
 */
namespace Micro.Pi.Models
{
    public enum FileStatus
    {
        Uploading,
        UploadFailed,
        Converting,
        ConvertFailed,
        Downloading,
        DownloadFailed,
        Done
    }
}
