using System;
using Licensing;
using Licensing2;

namespace hOo3sujjNJ4wYW4ZW70
{
    // Проверки ключа и файла лицензии для LicenseManager2
    internal sealed class LicenseHelper
    {
        // Код оборудования этой машины
        public static string rhQGLm114P()
        {
            return CollectionTypes.ColorEncoder.GenerateKey(true, true, true, true);
        }

        // Один ли это ключ (без учёта регистра, дефисов и пробелов)
        public static bool bAUGMV6McA(string key, string other)
        {
            return key != null && other != null && Normalize(key) == Normalize(other);
        }

        // Подходит ли ключ к этой машине
        public static bool GNtG4hfATJ(string key)
        {
            return CollectionTypes.ColorEncoder.ValidateKey(key, true, true, true, true);
        }

        // Принять данные файла лицензии: расшифровать, прочитать и сообщить о результате
        public void GpxGcKUhvm(byte[] data)
        {
            LicenseManager2.SetLicenseData(data);
            try
            {
                var license = new CollectionTypes.BlockSerializer();
                license.SaveLicense(data);
                LicenseManager2.SetLicenseKind(license.Justification);
                LicenseManager2.SetTrialExpired(license.IsTrial && license.ExpiryDate < DateTime.Now);
                LicenseManager2.SetVerified(license.IsValid);
                LicenseManager2.RaiseStatusChanged();
            }
            catch (Exception)
            {
                LicenseManager2.SetVerified(false);
                LicenseManager2.RaiseError();
            }
        }

        private static string Normalize(string key)
        {
            return key.Replace("-", string.Empty).Replace(" ", string.Empty).ToUpperInvariant();
        }
    }
}

namespace Licensing2
{
    internal partial class LicenseManager2
    {
        // Точка запуска обфускатора: запускать нечего
        private static void Cs1dAJKPMIjuAZ2yfxD(object instance)
        {
        }

        internal static void RaiseStatusChanged()
        {
            statusChanged?.Invoke(null, EventArgs.Empty);
        }

        internal static void RaiseError()
        {
            error?.Invoke(null, EventArgs.Empty);
        }
    }
}
