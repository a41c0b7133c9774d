using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Global.SettingsManager;

namespace Global
{
    // Настройки из файлов "<settings_name>.ini" (строки "имя=значение") в папке SettingsLocationManager
    public static class GlobalSettings
    {
        public static SettingsFiles Settings { get; private set; }

        public static void Init(bool createFolder)
        {
            var root = SettingsLocationManager.Instance.SettingsRoot;
            if (createFolder)
                Directory.CreateDirectory(root);
            Settings = new SettingsFiles(root);
        }
    }

    public sealed class SettingsFiles
    {
        private readonly string _root;
        private readonly object _locker = new object();

        public SettingsFiles(string root)
        {
            _root = root;
        }

        public T ReadSetting<T>(string require, T @default, string settings_name, string setting_name, bool auto_save)
        {
            lock (_locker)
            {
                var path = Path.Combine(_root, settings_name + ".ini");
                var lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                var line = lines.FirstOrDefault(x => x.StartsWith(setting_name + "="));
                if (line != null)
                    return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(line.Substring(setting_name.Length + 1));
                if (bool.Parse(require))
                    throw new InvalidOperationException(string.Format("Setting '{0}' not found in {1}", setting_name, path));
                if (auto_save)
                    File.AppendAllLines(path, new[] { setting_name + "=" + Convert.ToString(@default, System.Globalization.CultureInfo.InvariantCulture) });
                return @default;
            }
        }
    }
}
