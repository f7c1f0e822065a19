/*
 * Sends the three server calls through one HttpClient, which lives as long as the instance.
 * UploadFile posts the file's bytes as the multipart field "file", with the platform and the
 * IDevice values in the query, and returns the response body. ConvertFile and DownloadFile are
 * plain GETs on escaped names. A caller passes the name from UploadFile to ConvertFile, and
 * ConvertFile's result to DownloadFile.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Micro.Pi.Interfaces;
using Xamarin.Forms;
using static Micro.Pi.Constants;

namespace Micro.Pi.Data
{
    /// <summary>
    /// The conversion server's API over HTTP; a failed request throws.
    /// </summary>
    public class MicroService : IMicroService
    {
        readonly HttpClient _httpClient = new HttpClient();

        public async Task<string> UploadFile(string filePath)
        {
            var device = DependencyService.Get<IDevice>();
            // Every value is escaped so spaces or slashes, as in an OS description, can't break
            // the query. The arguments fill UploadFileUrl's placeholders in this order.
            var url = string.Format(ServiceUrl.UploadFileUrl, Uri.EscapeDataString(Device.RuntimePlatform),
                Uri.EscapeDataString(device.DeviceId), Uri.EscapeDataString(device.Model), Uri.EscapeDataString(device.Version),
                Uri.EscapeDataString(device.AppName), Uri.EscapeDataString(device.AppVersion));

            using (var content = new MultipartFormDataContent())
            {
                // Reads the whole file into memory; a missing path throws before any request is
                // sent.
                content.Add(new ByteArrayContent(File.ReadAllBytes(filePath)), "file", Path.GetFileName(filePath));
                var response = await _httpClient.PostAsync(url, content);
                // A non-success status throws HttpRequestException instead of returning the error
                // body.
                return await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
            }
        }

        public async Task<string> ConvertFile(string fileName, string outputType)
        {
            // GetStringAsync also throws on a non-success status.
            return await _httpClient.GetStringAsync(string.Format(ServiceUrl.ConvertFileUrl, Uri.EscapeDataString(fileName), Uri.EscapeDataString(outputType)));
        }

        public async Task<byte[]> DownloadFile(string fileName)
        {
            return await _httpClient.GetByteArrayAsync(string.Format(ServiceUrl.DownloadFileUrl, Uri.EscapeDataString(fileName)));
        }
    }
}
