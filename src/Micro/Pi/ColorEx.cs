using Xamarin.Forms;

namespace Micro.Pi
{
    public class ColorEx
    {
        /// <summary>
        /// Parsed from the hex string on each read, so a change to PrimaryHex takes effect on the
        /// next access.
        /// </summary>
        public static Color Primary
        {
            get { return Color.FromHex(PrimaryHex); }
        }

        public static Color PrimaryDark
        {
            get { return Color.FromHex(PrimaryDarkHex); }
        }

        /// <summary>
        /// These are mutable static fields, not constants, so they can be changed at run time.
        /// </summary>
        public static string PrimaryHex = "#2BB4CC";
        public static string PrimaryDarkHex = "#008C9E";
    }
}
