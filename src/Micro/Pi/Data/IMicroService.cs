using System.Threading.Tasks;

namespace Micro.Pi.Data
{
    public interface IMicroService
    {
        /// <summary>
        /// Uploads the file; gives the name the server stored it under.
        /// </summary>
        Task<string> UploadFile(string filePath);

        /// <summary>
        /// Converts an uploaded file to the output type; gives the converted file's name.
        /// </summary>
        Task<string> ConvertFile(string fileName, string outputType);

        Task<byte[]> DownloadFile(string fileName);
    }
}
