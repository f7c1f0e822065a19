using Plugin.Settings;

namespace Micro.Pi.Helpers
{
    /// <summary>
    /// The app's stored values, kept by the settings plugin.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The file list as a JSON array of FileItem.
        /// </summary>
        public static string FileList
        {
            get { return CrossSettings.Current.GetValueOrDefault(nameof(FileList), "[]"); }
            set { CrossSettings.Current.AddOrUpdateValue(nameof(FileList), value); }
        }

        /// <summary>
        /// 0 sorts the file list by date, 1 by name.
        /// </summary>
        public static int OrderBy
        {
            get { return CrossSettings.Current.GetValueOrDefault(nameof(OrderBy), 0); }
            set { CrossSettings.Current.AddOrUpdateValue(nameof(OrderBy), value); }
        }

        public static bool HasAds
        {
            get { return CrossSettings.Current.GetValueOrDefault(nameof(HasAds), true); }
            set { CrossSettings.Current.AddOrUpdateValue(nameof(HasAds), value); }
        }

        public static bool IsUnlimited
        {
            get { return CrossSettings.Current.GetValueOrDefault(nameof(IsUnlimited), false); }
            set { CrossSettings.Current.AddOrUpdateValue(nameof(IsUnlimited), value); }
        }
    }
}
