/*
 * Wraps Windows DPAPI under the current user's scope to turn strings into Base64 ciphertext and
 * back, so only the same Windows account can recover a value. IsEncrypted tests a value by
 * attempting to decrypt it.
 */
using System.Security.Cryptography;
using System.Text;

namespace Galvetix.Utility
{
    internal static class CryptoHelper
    {
        public static string Encrypt(string plainText)
        {
            var data = Encoding.UTF8.GetBytes(plainText);
            var encrypted = ProtectedData.Protect(data, null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encrypted);
        }

        public static string Decrypt(string encryptedText)
        {
            var data = Convert.FromBase64String(encryptedText);
            var decrypted = ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(decrypted);
        }

        /// <summary>
        /// Any failure counts as not encrypted: invalid Base64, a null value, or data not protected
        /// for this user.
        /// </summary>
        public static bool IsEncrypted(string value)
        {
            try
            {
                Decrypt(value);
                return true;
            }
            catch
            {
                return false;
            }
        }

    }

}
