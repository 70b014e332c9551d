using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a protection password as it is stored in the document: the hash of the
    /// password, its salt, the hashing algorithm and the number of hashing rounds.
    /// The password text itself is never stored.
    /// </summary>
    public class Password
    {
        private readonly bool _isWritePassword;

        /// <summary>
        /// An empty password (no hash).
        /// </summary>
        internal Password(bool isWritePassword)
        {
            _isWritePassword = isWritePassword;
        }

        /// <summary>
        /// A copy of <paramref name="src"/>; a null source gives an empty edit password.
        /// </summary>
        internal Password(Password src)
        {
            if (src == null)
                return;
            _isWritePassword = src._isWritePassword;
            AlgorithmInfo = src.AlgorithmInfo == null ? null : new StringTriple(src.AlgorithmInfo);
            CryptoSettings = src.CryptoSettings == null ? null : new ProtectionSettings(src.CryptoSettings);
            SaltValue = src.SaltValue;
            HashValue = src.HashValue;
            SpinCount = src.SpinCount;
        }

        /// <summary>
        /// A password read from a file.
        /// </summary>
        /// <param name="algorithmInfo">Algorithm name, its extensibility id and the id's source.</param>
        /// <param name="cryptoSettings">The cryptographic provider settings.</param>
        /// <param name="salt">The salt, base64.</param>
        /// <param name="hash">The hash, base64.</param>
        /// <param name="isWritePassword">True for the password that removes the read-only recommendation.</param>
        /// <param name="spinCount">The number of hashing rounds.</param>
        internal Password(StringTriple algorithmInfo, ProtectionSettings cryptoSettings, string salt, string hash, bool isWritePassword, int spinCount)
        {
            AlgorithmInfo = algorithmInfo;
            CryptoSettings = cryptoSettings;
            SaltValue = salt;
            HashValue = hash;
            _isWritePassword = isWritePassword;
            SpinCount = spinCount;
        }

        /// <summary>
        /// Gets whether a password hash is set.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(HashValue);

        internal bool IsWritePassword => _isWritePassword;

        internal StringTriple AlgorithmInfo { get; set; }

        internal ProtectionSettings CryptoSettings { get; set; }

        internal string SaltValue { get; set; }

        internal string HashValue { get; set; }

        internal int SpinCount { get; set; }
    }
}
