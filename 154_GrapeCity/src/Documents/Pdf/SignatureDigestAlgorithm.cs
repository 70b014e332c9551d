/*
 * Obsolete choice of SHA digest for signing; SHA1 is value 0 and the default.
 */
using System;

namespace GrapeCity.Documents.Pdf
{
    [Obsolete("Use SignatureProperties.SignatureBuilder and Pkcs7SignatureBuilder to define signature properties.")]
    public enum SignatureDigestAlgorithm
    {
        SHA1,
        SHA256,
        SHA384,
        SHA512,
    }
}
