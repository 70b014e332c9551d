namespace GrapeCity.Documents.Excel.Encryption
{
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Opens and writes a password-protected workbook: a compound file whose EncryptionInfo stream describes
    /// the encryption and whose EncryptedPackage stream holds the encrypted xlsx package.
    /// OfficeEncryption reads the header, checks the password and decrypts the package.
    /// </summary>
    internal static class EncryptionUtil
    {
        private const string EncryptionInfoStream = "EncryptionInfo";

        private const string EncryptedPackageStream = "EncryptedPackage";

        /// <summary>
        /// True when the stream is a compound file holding both encryption streams. The stream's
        /// position is kept.
        /// </summary>
        public static bool IsEncrypted(Stream source)
        {
            if (source == null || !source.CanSeek)
            {
                return false;
            }

            long position = source.Position;
            try
            {
                byte[] signature = new byte[CompoundFileContext.HeaderSignature.Length];
                source.Seek(0L, SeekOrigin.Begin);
                if (source.Read(signature, 0, signature.Length) != signature.Length || !signature.SequenceEqual(CompoundFileContext.HeaderSignature))
                {
                    return false;
                }

                CompoundFileDocument document = new CompoundFileDocument();
                document.Load(source);
                return document.Root.Streams.ContainsKey(EncryptionInfoStream) && document.Root.Streams.ContainsKey(EncryptedPackageStream);
            }
            catch (FileFormatException)
            {
                return false;
            }
            finally
            {
                source.Position = position;
            }
        }

        /// <summary>
        /// Decrypts the package with the password. Returns false, with a null result, when the
        /// stream is not encrypted, its encryption is not understood or the password is wrong.
        /// </summary>
        public static bool TryDecrypt(Stream source, out Stream result, string password)
        {
            result = null;
            if (!EncryptionUtil.IsEncrypted(source))
            {
                return false;
            }

            CompoundFileDocument document = new CompoundFileDocument();
            document.Load(source);
            OfficeEncryption encryption = new OfficeEncryption();
            if (!encryption.ParseEncryptionInfo(new MemoryStream(document.Root.Streams[EncryptionInfoStream])))
            {
                return false;
            }

            MemoryStream package = new MemoryStream(document.Root.Streams[EncryptedPackageStream]);
            // Only the agile (4.4) header marks itself valid; the standard (3.2, 4.2) header keeps
            // the key size and the verifier.
            if (encryption.IsValid)
            {
                return encryption.VerifyPassword(password) && encryption.DecryptAgileStream(package, out result);
            }

            byte[] key = encryption.DeriveAgileKey(password);
            if (key == null)
            {
                return false;
            }

            encryption.SetKey(encryption.KeyBits, key);
            return encryption.VerifyVerifier() && encryption.DecryptStandardStream(package, out result);
        }

        /// <summary>
        /// Encrypts the package with the password into a compound file holding both encryption
        /// streams: the standard (3.2, 128-bit AES) header OfficeEncryption builds, and the package
        /// it encrypts under that header's key. Returns false, with a null result, when the header
        /// refuses the password (null or over 255 characters).
        /// </summary>
        public static bool TryEncrypt(Stream source, out MemoryStream result, string password)
        {
            result = null;
            OfficeEncryption encryption = new OfficeEncryption();
            MemoryStream info = encryption.CreateEncryptionInfo(password);
            if (info == null)
            {
                return false;
            }

            CompoundFileDocument document = new CompoundFileDocument();
            document.Root.Streams.Add(EncryptionInfoStream, info.ToArray());
            document.Root.Streams.Add(EncryptedPackageStream, encryption.EncryptStream(source).ToArray());
            result = new MemoryStream();
            document.Save(result);
            result.Position = 0L;
            return true;
        }
    }
}
