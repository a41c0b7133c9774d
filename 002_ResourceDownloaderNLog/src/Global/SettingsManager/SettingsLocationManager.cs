namespace Global.SettingsManager
{
    // Папка, в которой лежат файлы настроек (--customSettingsRoot)
    public sealed class SettingsLocationManager
    {
        public static SettingsLocationManager Instance { get; } = new SettingsLocationManager();

        public string SettingsRoot { get; private set; }

        public void Init(string settingsRoot)
        {
            SettingsRoot = settingsRoot;
        }
    }
}
