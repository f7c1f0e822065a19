/*
 * Each check compares the given extension against a fixed list, ordinal and case-insensitive. So
 * ".JPEG" is a jpg, but "jpg" without its dot matches nothing. IsImage joins the four
 * single-format image checks with gif, webp and ico. No extension appears in two lists, so a file
 * matches at most one document kind, though a png, jpg, tiff or bmp is also an image.
 */
using System;
using System.Linq;

namespace Micro.Pi.Helpers
{
    /// <summary>
    /// Tells the kind of a file from its extension, given with its dot in any case; null is no kind.
    /// </summary>
    public static class FileExtensions
    {
        public static bool IsPng(string extension) => Is(extension, ".png");

        public static bool IsJpg(string extension) => Is(extension, ".jpg", ".jpeg");

        public static bool IsTiff(string extension) => Is(extension, ".tif", ".tiff");

        public static bool IsBmp(string extension) => Is(extension, ".bmp");

        public static bool IsImage(string extension) => IsPng(extension) || IsJpg(extension) || IsTiff(extension) || IsBmp(extension) || Is(extension, ".gif", ".webp", ".ico");

        public static bool IsPdf(string extension) => Is(extension, ".pdf");

        public static bool IsWord(string extension) => Is(extension, ".doc", ".docx", ".rtf", ".odt");

        public static bool IsExcel(string extension) => Is(extension, ".xls", ".xlsx", ".csv", ".ods");

        public static bool IsPowerPoint(string extension) => Is(extension, ".ppt", ".pptx", ".odp");

        public static bool IsHtml(string extension) => Is(extension, ".htm", ".html");

        public static bool IsText(string extension) => Is(extension, ".txt");

        static bool Is(string extension, params string[] extensions)
        {
            // Null gives false before the list is searched.
            return extension != null && extensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
        }
    }
}
