namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Options for PDF document decryption.
    /// </summary>
    public class DecryptionOptions
    {
        /// <summary>
        /// Both password properties read and write this one credential, so setting either replaces
        /// the value set through the other.
        /// </summary>
        internal GrapeCity.Documents.OpenType.PasswordCredential PasswordData;

        /// <summary>
        /// Document password in string format.
        /// </summary>
        public string StringPassword
        {
            get
            {
                // Null when no password has been set.
                return PasswordData?.Text;
            }
            set
            {
                PasswordData = GrapeCity.Documents.OpenType.PasswordCredential.FromString(value);
            }
        }

        /// <summary>
        /// Document password in byte array format.
        /// </summary>
        public byte[] BytesPassword
        {
            get
            {
                // Null when no password has been set; otherwise the bytes the credential holds.
                return PasswordData?.Bytes;
            }
            set
            {
                PasswordData = GrapeCity.Documents.OpenType.PasswordCredential.FromBytes(value);

            }
        }

        /// <summary>
        /// Defaults to true, so an invalid password raises an error unless the caller opts out.
        /// </summary>
        bool throwExceptionIfInvalidPassword = true;

        /// <summary>
        /// Gets or sets a flag to the decryption engine to throw an exception or
        /// silently fail on invalid password.The default value is true.
        /// </summary>
        public bool ThrowExceptionIfInvalidPassword
        {
            get
            {
                return throwExceptionIfInvalidPassword;
            }
            set
            {
                throwExceptionIfInvalidPassword = value;
            }
        }

        /// <summary>
        /// Defaults to true, so an unsupported security handler raises an error unless the caller
        /// opts out.
        /// </summary>
        bool throwExceptionIfUnsupportedSecurityOptions = true;

        /// <summary>
        /// Gets or sets a flag to the decryption engine to throw an exception or
        /// silently fail on encounter of security handler that can't be handled
        /// because of missing assemblies, unknown algorithms, or any other reason.
        /// The default value is true.
        /// </summary>
        public bool ThrowExceptionIfUnsupportedSecurityOptions
        {
            get
            {
                return throwExceptionIfUnsupportedSecurityOptions;
            }
            set
            {
                throwExceptionIfUnsupportedSecurityOptions = value;
            }
        }
    } // class DecryptionOptions
} // namespace GrapeCity.Documents.Pdf
