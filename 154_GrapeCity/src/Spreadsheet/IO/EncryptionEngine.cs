using System;
using System.IO;
using GrapeCity.Documents.Excel.Encryption;

namespace GrapeCity.Spreadsheet.IO
{
    /// <summary>
    /// Opens a password-protected workbook (MS-OFFCRYPTO: the EncryptionInfo and EncryptedPackage streams of its
    /// compound file) through OfficeEncryption, as EncryptionUtil.TryDecrypt does: agile encryption (4.4) checks the
    /// password against the verifier hash and decrypts the segments; standard encryption (3.2, 4.2) derives the key
    /// and checks the verifier first.
    /// </summary>
    internal sealed class EncryptionEngine : IDisposable
    {
        private OfficeEncryption _encryption;

        /// <summary>Reads the EncryptionInfo stream; false when its version or content is not understood.</summary>
        internal bool LoadEncryptionInfo(Stream encryptionInfo)
        {
            var encryption = new OfficeEncryption();
            if (!encryption.ParseEncryptionInfo(encryptionInfo))
                return false;
            _encryption = encryption;
            return true;
        }

        /// <summary>The decrypted package of the EncryptedPackage stream, or null when the password is wrong.</summary>
        internal Stream Decrypt(Stream encryptedPackage, string password)
        {
            var encryption = _encryption;
            if (encryption == null)
                return null;
            Stream result;
            if (encryption.IsValid)
                return encryption.VerifyPassword(password) && encryption.DecryptAgileStream(encryptedPackage, out result) ? result : null;
            byte[] key = encryption.DeriveAgileKey(password);
            if (key == null)
                return null;
            encryption.SetKey(encryption.KeyBits, key);
            return encryption.VerifyVerifier() && encryption.DecryptStandardStream(encryptedPackage, out result) ? result : null;
        }

        public void Dispose()
        {
            _encryption = null;
        }
    }
}
