using System.Security.Cryptography.X509Certificates;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents signature details.
/// </summary>
public interface IReadOnlySignatureDetails
{
    /// <summary>
    /// Gets the signature image.
    /// </summary>
    byte[] SignatureImage { get; }

    /// <summary>
    /// Gets the signature text.
    /// </summary>
    string SignatureText { get; }

    /// <summary>
    /// Gets the certificate associated with the signature.
    /// </summary>
    X509Certificate2 SignatureCertificate { get; }

    /// <summary>
    /// Gets the first Address line of the signer.
    /// </summary>
    string Address1 { get; }

    /// <summary>
    /// Gets the second Address line of the signer.
    /// </summary>
    string Address2 { get; }

    /// <summary>
    /// Gets the application version string.
    /// </summary>
    string ApplicationVersion { get; }

    /// <summary>
    /// Gets the city in which the document was signed.
    /// </summary>
    string City { get; }

    /// <summary>
    /// Gets the role of the signer.
    /// </summary>
    string ClaimedRole { get; }

    /// <summary>
    /// Gets the color depth setting of the user's display.
    /// </summary>
    int ColorDepth { get; }

    /// <summary>
    /// Gets the commitment type qualifier.
    /// </summary>
    string CommitmentTypeQualifier { get; }

    /// <summary>
    /// Gets the country/region in which the document was signed.
    /// </summary>
    string CountryName { get; }

    /// <summary>
    /// Gets the commitment description.
    /// </summary>
    string CommitmentTypeDescription { get; }

    /// <summary>
    /// Gets the horizontal resolution of the user's display 
    /// at the time the document was signed.
    /// </summary>
    int HorizontalResolution { get; }

    /// <summary>
    /// Gets the number of monitors the user has.
    /// </summary>
    int Monitors { get; }

    /// <summary>
    /// Gets the version of Microsoft Office the user has.
    /// </summary>
    string OfficeVersion { get; }

    /// <summary>
    /// Gets the postal code in which the document was signed.
    /// </summary>
    string PostalCode { get; }

    /// <summary>
    /// Gets the comment entered by the user at the time of signing.
    /// </summary>
    string SignatureComments { get; }

    /// <summary>
    /// Gets the state or province in which the document was signed.
    /// </summary>
    string StateOrProvince { get; }

    /// <summary>
    /// Gets the vertical resolution of the user's display 
    /// at the time the document was signed.
    /// </summary>
    int VerticalResolution { get; }

    /// <summary>
    /// Gets the version of Microsoft Windows the user had.
    /// </summary>
    string WindowsVersion { get; }

    /// <summary>
    /// Gets the digest method for the digital certificate.
    /// </summary>
    string CertificateDigestMethod { get; }

    /// <summary>
    /// Gets the digest value of the digital certificate. This value 
    /// can be used to identify the digital certificate used.
    /// </summary>
    byte[] CertificateDigestValue { get; }

    /// <summary>
    /// Gets the certificae issuer name.
    /// </summary>
    string CertificateIssuerName { get; }

    /// <summary>
    /// Gets the certificate serial number.
    /// </summary>
    string CertificateSerialNumber { get; }
}
