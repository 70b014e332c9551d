/*
 * Obsolete PKCS#7 signature formats: detached, or SHA1; PKCS7Detached is the default.
 */
using System;

namespace GrapeCity.Documents.Pdf
{
    [Obsolete("Use SignatureProperties.SignatureBuilder and Pkcs7SignatureBuilder to define signature properties.")]
    public enum SignatureFormat
    {
        PKCS7Detached,
        PKCS7SHA1,
    }
}
