using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a signature.
/// </summary>
public interface ISignature
{
    /// <summary>
    /// Returns whether this signature can be setup via the Excel app.
    /// </summary>
    bool CanSetup { get; }

    /// <summary>
    /// Returns the signature details.
    /// </summary>
    IReadOnlySignatureDetails Details { get; }

    /// <summary>
    /// Returns whether this signature is a signature line.
    /// </summary>
    bool IsSignatureLine { get; }

    /// <summary>
    /// Returns whether this signature is signed.
    /// </summary>
    bool IsSigned { get; }

    /// <summary>
    /// Returns whether this signature is valid.
    /// </summary>
    bool IsValid { get; }

    /// <summary>
    /// Returns the signature set which this signature belongs to.
    /// </summary>
    ISignatureSet Parent { get; }

    /// <summary>
    /// Returns the signature setup.
    /// </summary>
    ISignatureSetup Setup { get; }

    /// <summary>
    /// Returns the signature line shape.
    /// </summary>
    IShape SignatureLineShape { get; }

    /// <summary>
    /// Returns the signature date.
    /// </summary>
    DateTime? SignDate { get; }

    /// <summary>
    /// Deletes this signature.
    /// </summary>
    void Delete();

    /// <summary>
    /// Signs this signature.
    /// </summary>
    /// <param name="certificate">The certificate.</param>
    /// <param name="signatureImage">The signature image stream.</param>
    /// <param name="details">The optional signature details.</param>
    void Sign(X509Certificate2 certificate, Stream signatureImage, SignatureDetails details);

    /// <summary>
    /// Signs this signature.
    /// </summary>
    /// <param name="certificate">The certificate.</param>
    /// <param name="signatureText">The text displayed in the signature.</param>
    /// <param name="details">The optional signature details.</param>
    void Sign(X509Certificate2 certificate, string signatureText, SignatureDetails details);

    /// <summary>
    /// Signs this signature.
    /// </summary>
    /// <param name="certificate">The certificate.</param>
    /// <param name="details">The signature details.</param>
    void Sign(X509Certificate2 certificate, SignatureDetails details);

    /// <summary>
    /// Countersigns this signature.
    /// </summary>
    /// <param name="certificate">The certificate.</param>
    void Countersign(X509Certificate2 certificate);
}
