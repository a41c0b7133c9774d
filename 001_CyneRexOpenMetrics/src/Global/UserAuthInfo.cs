using Microsoft.Win32;

namespace Global
{
    // Данные входа пользователя, сохранённые приложением в HKCU\Software\CyneRex\<key>
    public static class UserAuthInfo
    {
        public static bool GetAuthInfoFromRegistry(string key, out string login, out string passwordHash)
        {
            login = null;
            passwordHash = null;
            using (var registryKey = Registry.CurrentUser.OpenSubKey(@"Software\CyneRex\" + key))
            {
                if (registryKey == null)
                    return false;
                login = registryKey.GetValue("Login") as string;
                passwordHash = registryKey.GetValue("PasswordHash") as string;
            }
            return !string.IsNullOrEmpty(login);
        }
    }
}
