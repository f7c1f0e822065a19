// Stand-in for Xam.Plugins.Settings: values are kept as JSON in a file in PCLStorage's local storage,
// so they survive a restart. The file is read and written on every call.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using PCLStorage;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static SettingsImplementation Current { get; } = new SettingsImplementation();
    }

    public class SettingsImplementation
    {
        readonly object _lock = new object();

        string SettingsPath => Path.Combine(FileSystem.Current.LocalStorage.Path, "Settings.json");

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (_lock)
            {
                return Load(SettingsPath).TryGetValue(key, out var value) ? value : defaultValue;
            }
        }

        public int GetValueOrDefault(string key, int defaultValue)
        {
            return int.Parse(GetValueOrDefault(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            return bool.Parse(GetValueOrDefault(key, defaultValue.ToString()));
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (_lock)
            {
                var path = SettingsPath;
                var values = Load(path);
                values[key] = value;
                File.WriteAllText(path, JsonConvert.SerializeObject(values));
                return true;
            }
        }

        public bool AddOrUpdateValue(string key, int value)
        {
            return AddOrUpdateValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return AddOrUpdateValue(key, value.ToString());
        }

        static Dictionary<string, string> Load(string path)
        {
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }
    }
}
