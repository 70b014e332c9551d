/*
 * Reads a PDF signature: the signing certificate and chain, a nullable signing time, and algorithm
 * names. It also gives a bool check of the signature value and the raw signature bytes; dispose it
 * after use.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace GrapeCity.Documents.Pdf
{
    public interface ISignatureParser : IDisposable
    {
        X509Certificate2 SigningCertificate { get; }
        IList<X509Certificate2> SigningCertificateChain { get; }
        DateTime? SigningTime { get; }
        string HashAlgorithm { get; }
        string EncryptionAlgorithm { get; }

        bool VerifySignatureValue();

        byte[] GetSignatureData();

        bool IsTcp { get; }
    }
}
