/*
 * Maps a FileItem's stored status and extensions to the text, colors, icon names and retry flag
 * that a file list row shows. FileItem is the record that the rename and sort pages read from and
 * write back to Settings.FileList as JSON. FileItemExtension only reads from the item and never
 * changes it. For the Done status, the status text and its color also check through the file
 * service's root folder whether the output file still exists, waiting on that check's Result.
 */
using System;
using Micro.Pi.Helpers;
using PCLStorage;
using Xamarin.Forms;
using Micro.Pi.Interfaces;

namespace Micro.Pi.Models
{
    public static class FileItemExtension
    {
        /// <summary>
        /// The output icon follows the target extension, while the processing icon below follows
        /// the source extension.
        /// </summary>
        public static string GetOutputIcon(this FileItem fileItem)
        {
            return IconFromFileType(fileItem.OutputFileExtension);
        }

        public static string GetProcessingIcon(this FileItem fileItem)
        {
            return IconFromFileType(fileItem.FileExtension);
        }

        public static string GetProgressStatus(this FileItem fileItem)
        {
            switch (fileItem.FileStatus)
            {
                case FileStatus.Uploading:
                    return "File is uploading ...";
                case FileStatus.UploadFailed:
                    return "Upload failed";
                case FileStatus.Downloading:
                    return "File is downloading ...";
                case FileStatus.DownloadFailed:
                    return "Download failed";
                case FileStatus.Converting:
                    return "File is converting ...";
                case FileStatus.ConvertFailed:
                    return "Convert failed";
                case FileStatus.Done:
                    // The disk check runs again on every call, so a Done item whose output file
                    // has since gone reads "File not found" instead of its size.
                    if (DependencyService.Get<IFileService>().RootFolder.CheckExistsAsync(fileItem.OutputFilePath).Result == ExistenceCheckResult.FileExists)
                    {
                        // The stored size string is shown unchanged; a null size formats to an
                        // empty string.
                        return string.Format("{0}", fileItem.OutputFileSize);
                    }
                    else
                    {
                        return "File not found";
                    }
                // Any status value not listed above reads as canceled.
                default:
                    return "Convert canceled";
            }
        }

        /// <summary>
        /// Failed states, unrecognized states and a Done item with a missing output all get the
        /// same translucent red, alpha 150 of 255. In-progress states and a present output use the
        /// default color.
        /// </summary>
        public static Color GetProgressStatusColor(this FileItem fileItem)
        {
            switch (fileItem.FileStatus)
            {
                case FileStatus.Converting:
                case FileStatus.Downloading:
                case FileStatus.Uploading:
                    return Color.Default;
                case FileStatus.Done:
                    if (DependencyService.Get<IFileService>().RootFolder.CheckExistsAsync(fileItem.OutputFilePath).Result == ExistenceCheckResult.FileExists)
                    {
                        return Color.Default;
                    }
                    else
                    {
                        return Color.FromRgba(255, 0, 0, 150);
                    }
                case FileStatus.UploadFailed:
                case FileStatus.DownloadFailed:
                case FileStatus.ConvertFailed:
                default:
                    return Color.FromRgba(255, 0, 0, 150);
            }
        }

        public static string GetStatusIcon(this FileItem fileItem)
        {
            // Only Done gets the check icon; every other status, the in-progress ones included,
            // falls to the error icon.
            switch (fileItem.FileStatus)
            {
                case FileStatus.Done:
                    return "ic_done_black_24dp";
                case FileStatus.UploadFailed:
                case FileStatus.DownloadFailed:
                case FileStatus.ConvertFailed:
                default:
                    return "ic_error_outline_black_24dp";
            }
        }

        public static Color GetStatusColor(this FileItem fileItem)
        {
            switch (fileItem.FileStatus)
            {
                case FileStatus.Done:
                    return ColorEx.Primary;
                case FileStatus.UploadFailed:
                case FileStatus.DownloadFailed:
                case FileStatus.ConvertFailed:
                default:
                    return Color.Red;
            }
        }

        public static bool GetRetryEnabled(this FileItem fileItem)
        {
            // Retry is enabled for every status except Done.
            switch (fileItem.FileStatus)
            {
                case FileStatus.Done:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The checks run in order, so the specific PNG, JPG, TIFF and BMP tests take effect before
        /// the generic image test. The returned strings match the icon names that
        /// SelectConversionPage gives its targets. An unmatched or unrecognized extension returns
        /// an empty string.
        /// </summary>
        private static string IconFromFileType(string fileType)
        {
            if(FileExtensions.IsPng(fileType))
            {
                return "png";
            }
            else if(FileExtensions.IsJpg(fileType))
            {
                return "jpg";
            }
            else if(FileExtensions.IsTiff(fileType))
            {
                return "tiff";
            }
            else if(FileExtensions.IsBmp(fileType))
            {
                return "bmp";
            }
            else if(FileExtensions.IsImage(fileType))
            {
                return "image";
            }
            else if(FileExtensions.IsPdf(fileType))
            {
                return "pdf";
            }
            else if(FileExtensions.IsWord(fileType))
            {
                return "doc";
            }
            else if(FileExtensions.IsExcel(fileType))
            {
                return "xls";
            }
            else if(FileExtensions.IsPowerPoint(fileType))
            {
                return "ppt";
            }
            else if(FileExtensions.IsHtml(fileType))
            {
                return "html";
            }
            else if(FileExtensions.IsText(fileType))
            {
                return "txt";
            }
            else
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Persisted record of one conversion. The plain fields describe the picked source file, and
    /// the Output fields describe the converted result, which RenamePage rewrites after it moves
    /// the file.
    /// </summary>
    public class FileItem
    {
        public string Id { get; set; }

        public DateTime CreatedDate { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public string FileExtension { get; set; }

        public string OutputFileName { get; set; }

        public string OutputFilePath { get; set; }

        public string OutputFileExtension { get; set; }

        /// <summary>
        /// Kept as text rather than a number, and shown exactly as stored.
        /// </summary>
        public string OutputFileSize { get; set; }

        public FileStatus FileStatus { get; set; }
    }
}
