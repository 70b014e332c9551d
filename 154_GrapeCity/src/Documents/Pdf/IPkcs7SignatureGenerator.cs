/*
 * Signs a precomputed digest for PKCS#7 and reports the hash and encryption algorithm OIDs.
 */
using GrapeCity.Documents.Pdf.Security;

namespace GrapeCity.Documents.Pdf
{
    internal interface IPkcs7SignatureGenerator
    {
        OID HashAlgorithm { get; }
        OID DigestEncryptionAlgorithm { get; }

        byte[] SignData(byte[] digest);
    }
}
