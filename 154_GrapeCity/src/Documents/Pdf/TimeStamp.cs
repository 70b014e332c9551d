using GrapeCity.Documents.Pdf.Security;
using System.IO;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents parameters for signature timestamping.
    /// </summary>
    public class TimeStamp : ITimeStampGenerator
    {
        /// <summary>
        /// Plain strings held in memory for the object's lifetime, including the password.
        /// </summary>
        string serverUrl;
        string userName;
        string password;

        /// <summary>
        /// Initializes an instance of the <see cref="TimeStamp"/>.
        /// </summary>
        /// <param name="serverUrl">
        /// The URL of the timestamp server.
        /// </param>
        public TimeStamp(string serverUrl)
            : this(serverUrl, null, null, (GrapeCity.Documents.Pdf.Security.OID)null)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeStamp"/>.
        /// </summary>
        /// <param name="serverUrl">
        /// The URL of the timestamp server.
        /// </param>
        /// <param name="userName">
        /// The user‐name used for the connection to the timestamp server.
        /// </param>
        /// <param name="password">
        /// The password used for the connection to the timestamp server.
        /// </param>
        /// <param name="hashAlgorithm">Hash algorithms OID. Default value is SHA-256. Please see <see cref="OID.HashAlgorithms"/> for more details. </param>
        public TimeStamp(string serverUrl, string userName, string password, OID hashAlgorithm = null)
        {
            this.serverUrl = serverUrl;
            this.userName = userName;
            this.password = password;
            // A null hashAlgorithm falls back to SHA-256.
            HashAlgorithm = hashAlgorithm ?? DefaultHashAlgorithm;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="TimeStamp"/>.
        /// </summary>
        /// <param name="serverUrl">
        /// The URL of the timestamp server.
        /// </param>
        /// <param name="userName">
        /// The user-name used for the connection to the timestamp server.
        /// </param>
        /// <param name="password">
        /// The password used for the connection to the timestamp server.
        /// </param>
        /// <param name="hashMethod">Hash method used to encrypt data. Unlike <see cref="HashAlgorithm"/> this option allows using a hash with results output in custom format.</param>
        public TimeStamp(string serverUrl, string userName, string password, HashDelegate hashMethod)
        {
            this.serverUrl = serverUrl;
            this.userName = userName;
            this.password = password;
            // HashAlgorithm is left null here, so HashMethod is the only hash setting for this
            // instance.
            this.HashMethod = hashMethod;
        }

        /// <summary>
        /// Shared static default used when no algorithm is passed.
        /// </summary>
        internal static readonly OID DefaultHashAlgorithm = OID.HashAlgorithms.SHA256;

        /// <summary>
        /// Hash algorithms OID. Default value is SHA-256
        /// </summary>
        /// <remarks>
        /// TimeStamp supports SHA-1, SHA-256, SHA-384 and SHA-512 algorithms.
        /// </remarks>
        public OID HashAlgorithm { get; set; }

        /// <summary>
        /// Hash method used to encrypt data.
        /// </summary>
        /// <remarks>
        /// Unlike <see cref="HashAlgorithm"/> this option allows using a hash with results output in custom format.
        /// </remarks>
        public HashDelegate HashMethod { get; set; }


        /// <summary>
        /// Gets or sets the URL of the timestamp server.
        /// </summary>
        /// <value>
        /// The url of the timestamp server.
        /// </value>
        public string ServerUrl
        {
            get
            {
                return serverUrl;
            }
            set
            {
                serverUrl = value;
            }
        }

        /// <summary>
        /// Gets or sets the user-name used for the connection to the timestamp server.
        /// </summary>
        /// <value>
        /// The user-name.
        /// </value>
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        /// <summary>
        /// Gets or sets the password used for the connection to the timestamp
        /// server.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        /// <summary>
        /// Explicit interface implementation, so callers must go through ITimeStampGenerator to
        /// call it.
        /// </summary>
        byte[] ITimeStampGenerator.GetTimeStampToken(byte[] data)
        {
            return SecurityUtils.GetTimeStampToken(this, data);
        }

        /// <summary>
        /// Stream variant of the call above; the token request is built from the stream's content.
        /// </summary>
        byte[] ITimeStampGenerator.GetTimeStampToken(Stream content)
        {
            return SecurityUtils.GetTimeStampTokenFromStream(this, content);
        }

        /// <summary>
        /// Provides a template for any thirdparty method which performs hashing of signing data.
        /// </summary>
        /// <param name="dataToHash">Data passed for hash in byte[] format. Can be null if <paramref name="streamToHash"/> is not null. Use data returned by <see cref="PdfDocument.GetTimeStampHashData(Stream)"/> for correct hashing.</param>
        /// <param name="streamToHash">Data passed for hash in <see cref="Stream"/> format. Can be null if <paramref name="dataToHash"/> is not null. Use data returned by <see cref="PdfDocument.GetTimeStampHashData(Stream)"/> for correct hashing.</param>
        /// <param name="hash">Method output.</param>
        /// <param name="hashAlgorithmOid">Algorithm used for calculating the <paramref name="hash"/>.</param>
        public delegate void HashDelegate(byte[] dataToHash, Stream streamToHash, out byte[] hash, out OID hashAlgorithmOid);
    } // class TimeStamp
} // namespace GrapeCity.Documents.Pdf
