using GrapeCity.Documents.Pdf.AcroForms;
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using SR = GrapeCity.Documents.Pdf.Localization.Strings;

namespace GrapeCity.Documents.Pdf
{

    /// <summary>
    /// Signature parameters.
    /// </summary>
    public class SignatureProperties
    {
        Field signatureField;

        string signerName;

        DateTime? signingDateTime;

        string location;

        string reason;

        string contactInfo;

        /// <summary>
        /// Null means no certification-level access permissions are set.
        /// </summary>
        GrapeCity.Documents.Pdf.Security.AccessPermissions? documentAccessPermissions;

        SignatureAppearance signatureAppearance;

        /// <summary>
        /// Null means the signature gets no timestamp token.
        /// </summary>
        ITimeStampGenerator timeStamp;

        /// <summary>
        /// Null until set, or until an obsolete PKCS7 property setter creates a builder.
        /// </summary>
        ISignatureBuilder signatureBuilder;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The default signature digest algorithm is <see cref="SignatureDigestAlgorithm.SHA256"/>,
        /// the default signature format is <see cref="GrapeCity.Documents.Pdf.SignatureFormat.PKCS7Detached"/>.
        /// You need to explicitly specify a certificate to create a signature using
        /// the <see cref="SignatureProperties.Certificate"/> property.
        /// The default value of the <see cref="SignatureDigestAlgorithm"/>,
        /// <see cref="SignatureFormat"/> and <see cref="Certificate"/> properties are
        /// <see cref="SignatureDigestAlgorithm.SHA256"/>, <see cref="GrapeCity.Documents.Pdf.SignatureFormat.PKCS7Detached"/>
        /// and <see langword="null"/> respectively.
        /// </para>
        /// The <see cref="SignerName"/> is by default set to the current system
        /// user name (as returned by <see cref="Environment.UserName"/>), the
        /// <see cref="SigningDateTime"/> is set to the current <see cref="DateTime"/>.
        /// </remarks>
        public SignatureProperties()
        {
            // Local time when the object is constructed, not when signing takes place.
            signingDateTime = DateTime.Now;
            signerName = Environment.UserName;
            // Location defaults to the machine name.
            location = Environment.MachineName;
            signatureAppearance = new SignatureAppearance();
        }

        private SignatureDigestAlgorithm HashAlgorithmOidToSignatureDigestAlgorithm(GrapeCity.Documents.Pdf.Security.OID oid)
        {
            if (oid == GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA1)
                return SignatureDigestAlgorithm.SHA1;
            if (oid == GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA256)
                return SignatureDigestAlgorithm.SHA256;
            if (oid == GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA384)
                return SignatureDigestAlgorithm.SHA384;
            if (oid == GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA512)
                return SignatureDigestAlgorithm.SHA512;
            // Only SHA-1, SHA-256, SHA-384 and SHA-512 are accepted; any other OID throws.
            throw new ArgumentException();
        }

        private GrapeCity.Documents.Pdf.Security.OID SignatureDigestAlgorithmToHashAlgorithmOid(SignatureDigestAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case SignatureDigestAlgorithm.SHA1:
                    return GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA1;
                case SignatureDigestAlgorithm.SHA256:
                    return GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA256;
                case SignatureDigestAlgorithm.SHA384:
                    return GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA384;
                case SignatureDigestAlgorithm.SHA512:
                    return GrapeCity.Documents.Pdf.Security.OID.HashAlgorithms.SHA512;
                default:
                    // Enum values other than the four listed throw.
                    throw new InvalidOperationException();
            }
        }

        private SignatureFormat Pkcs7FormatToSignatureFormat(Pkcs7SignatureBuilder.SignatureFormat format)
        {
            if (format == Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_detached)
                return SignatureFormat.PKCS7Detached;
            if (format == Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_sha1)
                return SignatureFormat.PKCS7SHA1;
            // Formats other than the two legacy ones, such as ETSI_CAdES_detached from
            // CreatePAdES_B_B, make the getter throw.
            throw new ArgumentException();
        }

        private Pkcs7SignatureBuilder.SignatureFormat SignatureFormatToPkcs7Format(SignatureFormat format)
        {
            switch (format)
            {
                case SignatureFormat.PKCS7Detached:
                    return Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_detached;
                case SignatureFormat.PKCS7SHA1:
                    return Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_sha1;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// create false returns null when no builder exists yet; create true installs a new PKCS7
        /// builder. Any builder of another type throws.
        /// </summary>
        private Pkcs7SignatureBuilder GetPkcs7SignatureBuilder(bool create)
        {
            if (signatureBuilder == null)
            {
                if (!create)
                    return null;
                var pkcs7SignatureBuilder = new Pkcs7SignatureBuilder();
                signatureBuilder = pkcs7SignatureBuilder;
                return pkcs7SignatureBuilder;
            }

            if (signatureBuilder is Pkcs7SignatureBuilder builder)
                return builder;

            throw new PdfSecurityException(string.Format(SR.SignatureUnsupportedOperationForSignatureBuilder, signatureBuilder.GetType().FullName));
        }

        /// <summary>
        /// Specifies the digest algorithm used for signature in PKCS7 format.
        /// <para>
        /// If not specified, SHA-256 is used.
        /// </para>
        /// </summary>
        [Obsolete("Use SignatureProperties.SignatureBuilder and Pkcs7SignatureBuilder to define signature properties.")]
        public SignatureDigestAlgorithm SignatureDigestAlgorithm
        {
            get
            {
                var builder = GetPkcs7SignatureBuilder(false);
                // Without a builder, returns the builder's default algorithm and does not create a
                // builder.
                return HashAlgorithmOidToSignatureDigestAlgorithm(builder == null
                    ? Pkcs7SignatureBuilder.DefaultHashAlgorithm
                    : builder.HashAlgorithm);
            }
            set
            {
                var builder = GetPkcs7SignatureBuilder(true);
                // Creates a builder when none exists, so setting this property fixes the signature
                // builder type.
                builder.HashAlgorithm = SignatureDigestAlgorithmToHashAlgorithmOid(value);
            }
        }

        /// <summary>
        /// Specifies the signature format.
        /// </summary>
        [Obsolete("Use SignatureProperties.SignatureBuilder and Pkcs7SignatureBuilder to define signature properties.")]
        public SignatureFormat SignatureFormat
        {
            get
            {
                var builder = GetPkcs7SignatureBuilder(false);
                // Without a builder, reports the detached format without creating one.
                return Pkcs7FormatToSignatureFormat(builder == null
                    ? Pkcs7SignatureBuilder.SignatureFormat.adbe_pkcs7_detached
                    : builder.Format);
            }
            set
            {
                var builder = GetPkcs7SignatureBuilder(true);
                builder.Format = SignatureFormatToPkcs7Format(value);
            }
        }

        /// <summary>
        /// The <see cref="X509Certificate2"/> instance representing the certificate
        /// chain of the certificate that is used for signing.
        /// </summary>
        /// <remarks>
        /// To be able to create a signature you must set this property to a valid
        /// <see cref="X509Certificate2"/> instance.
        /// </remarks>
        [Obsolete("Use SignatureProperties.SignatureBuilder and Pkcs7SignatureBuilder to define signature properties.")]
        public X509Certificate2 Certificate
        {
            get
            {
                var builder = GetPkcs7SignatureBuilder(false);
                // Returns only the first certificate in the chain, or null if the chain is missing
                // or empty.
                return builder?.CertificateChain?.Length > 0 ? builder.CertificateChain[0] : null;
            }
            set
            {
                var builder = GetPkcs7SignatureBuilder(true);
                // Replaces the whole chain with just this certificate; a null value gives a
                // one-element array holding null.
                builder.CertificateChain = new[] {value};
            }
        }

        /// <summary>
        /// Gets or sets signature builder instance.
        /// </summary>
        public ISignatureBuilder SignatureBuilder
        {
            get
            {
                return signatureBuilder;
            }
            set
            {
                // Replacing the builder drops any values set through the obsolete PKCS7
                // properties.
                signatureBuilder = value;
            }
        }

        /// <summary>
        /// Gets or sets a timestamp token generator. If this property is set, 
        /// the signature will have its 'signingTime' attribute set to the time 
        /// obtained from a remote timestamp server.
        /// <para>This property must be set for the created signature to comply 
        /// with PAdES-BASELINE-T, -LT and -LTA profiles.</para>
        /// </summary>
        public ITimeStampGenerator TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
            }
        }


        /// <summary>
        /// Sets the signature field to be used with this signature.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If the field specified is not a valid signature field and does not 
        /// have an appearance, the signing operation will fail.
        /// </para>
        /// </remarks>
        public Field SignatureField
        {
            get
            {
                return signatureField;
            }
            set
            {
                signatureField = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the person signing this signature.
        /// <para>
        /// The default value is set to the current system user name
        /// referenced by <see cref="Environment.UserName"/>.
        /// </para>
        /// </summary>
        public string SignerName
        {
            get
            {
                return signerName;
            }
            set
            {
                signerName = value;
            }
        }

        /// <summary>
        /// Gets or sets the signing <see cref="DateTime"/>.
        /// <para>
        /// The default value is set to the time of creation of this
        /// instance.
        /// </para>
        /// </summary>
        public DateTime? SigningDateTime
        {
            get
            {
                return signingDateTime;
            }
            set
            {
                signingDateTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the signing location.
        /// <para>
        /// The default value is set to the current system machine name
        /// referenced by <see cref="Environment.MachineName"/>.
        /// </para>
        /// </summary>
        public string Location
        {
            get
            {
                return location;
            }
            set
            {
                location = value;
            }
        }

        /// <summary>
        /// Gets or sets the signing reason.
        /// </summary>
        public string Reason
        {
            get
            {
                return reason;
            }
            set
            {
                reason = value;
            }
        }

        /// <summary>
        /// Gets or sets the signing contact information.
        /// </summary>
        public string ContactInfo
        {
            get
            {
                return contactInfo;
            }
            set
            {
                contactInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets certification level's document access permissions.
        /// </summary>
        public GrapeCity.Documents.Pdf.Security.AccessPermissions? DocumentAccessPermissions
        {
            get
            {
                return documentAccessPermissions;
            }
            set
            {
                documentAccessPermissions = value;
            }
        }

        /// <summary>
        /// Gets or sets signature appearance settings.
        /// <para>Signature widget annotation is shown on the PDF page with the specified builder.</para>
        /// </summary>
        public SignatureAppearance SignatureAppearance
        {
            get
            {
                return signatureAppearance;
            }
            set
            {
                signatureAppearance = value;
            }
        }

        /// <summary>
        /// Creates signature properties required for PAdES-BASELINE-B signature.
        /// </summary>
        /// <param name="certificateChain">Certificate chain.</param>
        public static SignatureProperties CreatePAdES_B_B(params X509Certificate2[] certificateChain)
        {
            // Keeps the default signer name, date and location from the constructor.
            var props = new SignatureProperties();
            props.SignatureBuilder = new Pkcs7SignatureBuilder()
            {
                Format = Pkcs7SignatureBuilder.SignatureFormat.ETSI_CAdES_detached,
                CertificateChain = certificateChain
            };
            return props;
        }

        /// <summary>
        /// Creates signature properties required for PAdES-BASELINE-T signature.
        /// </summary>
        /// <param name="timeStamp">TimeStamp server.</param>
        /// <param name="certificateChain">Certificate chain.</param>
        public static SignatureProperties CreatePAdES_B_T(TimeStamp timeStamp, params X509Certificate2[] certificateChain)
        {
            var props = CreatePAdES_B_B(certificateChain);
            // Differs from the B-B profile only by the timestamp.
            props.TimeStamp = timeStamp;
            return props;
        }
    } // class SignatureProperties
} // namespace GrapeCity.Documents.Pdf
