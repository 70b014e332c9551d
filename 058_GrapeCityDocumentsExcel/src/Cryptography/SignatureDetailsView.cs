/*
 * Exposes a SignatureInfo as read-only signature details. Every property reads the info on each
 * call, so later changes to that info show through, such as a countersign replacing the
 * certificate. Some names differ from the stored fields: ClaimedRole reads SignerRole, and the
 * certificate digest members read AdditionalText, DigestValue, IssuerName and SerialNumber.
 */
using System.Security.Cryptography.X509Certificates;

namespace GrapeCity.Documents.Excel.Cryptography
{
  internal class SignatureDetailsView : IReadOnlySignatureDetails
  {
    private readonly SignatureInfo info;

    /// <summary>
    /// SignatureItem creates this view only when the entry has a SignatureInfo; with a null info,
    /// every property would throw NullReferenceException.
    /// </summary>
    public SignatureDetailsView(SignatureInfo info) => this.info = info;

    public byte[] SignatureImage => this.info.SignatureImage;

    public string SignatureText => this.info.SignatureText;

    public X509Certificate2 SignatureCertificate => this.info.Certificate;

    public string Address1 => this.info.Address1;

    public string Address2 => this.info.Address2;

    public string ApplicationVersion => this.info.ApplicationVersion;

    public string City => this.info.City;

    public string ClaimedRole => this.info.SignerRole;

    public int ColorDepth => this.info.ColorDepth;

    public string CommitmentTypeQualifier => this.info.CommitmentTypeQualifier;

    public string CountryName => this.info.CountryName;

    public string CommitmentTypeDescription => this.info.CommitmentTypeDescription;

    public int HorizontalResolution => this.info.HorizontalResolution;

    public int Monitors => this.info.Monitors;

    public string OfficeVersion => this.info.OfficeVersion;

    public string PostalCode => this.info.PostalCode;

    public string SignatureComments => this.info.SignatureComments;

    public string StateOrProvince => this.info.StateOrProvince;

    public int VerticalResolution => this.info.VerticalResolution;

    public string WindowsVersion => this.info.WindowsVersion;

    /// <summary>
    /// SignatureItem stores the digest algorithm name "sha256" in AdditionalText.
    /// </summary>
    public string CertificateDigestMethod => this.info.AdditionalText;

    /// <summary>
    /// SHA-256 of the certificate's raw bytes, computed when the signature was created.
    /// </summary>
    public byte[] CertificateDigestValue => this.info.DigestValue;

    public string CertificateIssuerName => this.info.IssuerName;

    /// <summary>
    /// Decimal string that SignatureItem builds from the certificate's serial number bytes.
    /// </summary>
    public string CertificateSerialNumber => this.info.SerialNumber;
  }
}
