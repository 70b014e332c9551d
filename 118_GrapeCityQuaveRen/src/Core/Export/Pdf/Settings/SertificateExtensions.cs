using System.Collections.Specialized;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
namespace GrapeCity.QuaveRen.Core.Export.Pdf.Settings
{
    /// <summary>
    /// Extentions for coolection that contains export settings to get certificate for digital signature.
    /// </summary>
    public static class SertificateExtensions
    {
        /// <summary>
        /// Gets certificate for digital signature from export settings.
        /// </summary>
        /// <param name="settings">Collection that contains export settings.</param>
        /// <returns>The certificate for digital signature.</returns>
        public static X509Certificate2 GetCertificate(this NameValueCollection settings)
        {
            // Returns null when no certificate file name is set. A missing or unreadable file
            // throws from File.ReadAllBytes.
            X509Certificate2 result = null;
            if (!string.IsNullOrEmpty(settings["CertificateFileName"]))
            {
                var bytes = File.ReadAllBytes(settings["CertificateFileName"]);
                var password = settings["CertificatePassword"];
                try
                {
                    // Tries the machine key store first. On a CryptographicException, which can
                    // happen when the process may not write machine keys, it retries with the user
                    // key store. An error from the retry propagates.
                    result = new X509Certificate2(bytes, password, X509KeyStorageFlags.Exportable |
                        X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);
                }
                catch (CryptographicException)
                {
                    result = new X509Certificate2(bytes, password, X509KeyStorageFlags.Exportable |
                        X509KeyStorageFlags.PersistKeySet);
                }
            }

            return result;
        }
    }
}
