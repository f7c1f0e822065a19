/*
 * Holds the display values for one file row as plain settable properties; nothing here is
 * computed, so whoever fills it must refresh it.
 */
using Xamarin.Forms;

namespace Micro.Pi.Models
{ 
    public class FileItemModel
    {
        public string Id { get; set; }

        public string Icon { get; set; }

        public string FileName { get; set; }

        public string FilePath { get; set; }

        public string ProgressStatus { get; set; }

        public Color ProgressStatusColor { get; set; }

        public string StatusIcon { get; set; }

        public Color StatusColor { get; set; }

        public bool RetryEnabled { get; set; }
    }
}
