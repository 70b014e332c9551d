/*
 * Wraps one signature entry for the public signature API. It reports whether the entry is a
 * visible line, signed or valid, offers lazily built views of its details and line setup, and
 * signs, countersigns or deletes it. Signing builds a new SignatureInfo from the certificate and
 * the caller's details and attaches it to the entry, while countersigning updates the existing
 * info. Once the item is deleted, most members throw ObjectDisposedException, but Parent returns
 * null and CanSetup and HasValidCertificate still answer.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GrapeCity.Documents.Excel.Cryptography
{
  internal class SignatureItem : ISignature
  {
    private readonly SignatureShape shape;
    private WorksheetSignatureSet owner;
    /// <summary>
    /// Set by Delete and checked by EnsureNotDeleted.
    /// </summary>
    private bool deleted;
    /// <summary>
    /// Built on first use and reused by later reads.
    /// </summary>
    private SignatureDetailsView details;
    private SignatureSetupView setup;

    public SignatureItem(WorksheetSignatureSet owner, SignatureShape shape)
    {
      this.owner = owner;
      this.shape = shape;
    }

    public bool CanSetup
    {
      // The deleted check comes first, so the SignatureLineShape getter, which throws after
      // deletion, is never reached for a deleted item.
      get => !this.deleted && !this.shape.Container.HasSignedSignatures && this.SignatureLineShape != null;
    }

    public IReadOnlySignatureDetails Details
    {
      get
      {
        this.EnsureNotDeleted();
        SignatureInfo info = this.shape.Signature;
        if (info == null)
          return null;
        if (this.details == null)
          this.details = new SignatureDetailsView(info);
        return this.details;
      }
    }

    public bool IsSignatureLine
    {
      get
      {
        this.EnsureNotDeleted();
        return this.shape.HasShape;
      }
    }

    public bool IsSigned
    {
      get
      {
        this.EnsureNotDeleted();
        return this.shape.IsPending;
      }
    }

    /// <summary>
    /// Needs both the entry's pending flag and its IsSigned flag, which
    /// SignatureCollection.ApplyValidity sets from its result map.
    /// </summary>
    public bool IsValid
    {
      get
      {
        this.EnsureNotDeleted();
        return this.shape.IsPending && this.shape.IsSigned;
      }
    }

    /// <summary>
    /// Returns null after deletion rather than throwing.
    /// </summary>
    public ISignatureSet Parent => !this.deleted ? this.owner : null;

    public ISignatureSetup Setup
    {
      get
      {
        this.EnsureNotDeleted();
        // Only a visible signature line has setup; a non-visible signature returns null.
        if (!this.shape.HasShape)
          return null;
        if (this.setup == null)
          this.setup = new SignatureSetupView(this.shape);
        return this.setup;
      }
    }

    public IShape SignatureLineShape
    {
      get
      {
        this.EnsureNotDeleted();
        return ExtensionFactory.GetOrCreateExtensionStatic<PictureShape4>(this.shape.Shape);
      }
    }

    public DateTime? SignDate
    {
      get
      {
        this.EnsureNotDeleted();
        SignatureInfo info = this.shape.Signature;
        // SigningTime is stored in UTC and returned in local time.
        return info == null ? new DateTime?() : new DateTime?(info.SigningTime.ToLocalTime());
      }
    }

    /// <summary>
    /// There is no deleted check here, so it still answers after Delete. It is false when the entry
    /// is unsigned or has no certificate; otherwise it gives the result of
    /// SignatureWriter.IsCertificateValid.
    /// </summary>
    public bool HasValidCertificate
    {
      get
      {
        SignatureInfo info = this.shape.Signature;
        if (info == null)
          return false;
        X509Certificate2 certificate = info.Certificate;
        return certificate != null && SignatureWriter.IsCertificateValid(certificate);
      }
    }

    public SignatureShape Entry => this.shape;

    public void Delete()
    {
      this.EnsureNotDeleted();
      // With SkipValidation set, the entry is committed instead of deleted. The wrapper stays live
      // while the entry still has a shape, and only a shapeless entry marks it deleted.
      if (this.shape.Container.SkipValidation)
      {
        this.shape.Commit();
        if (this.shape.HasShape)
          return;
        this.owner = null;
        this.deleted = true;
      }
      else
      {
        // The wrapper is marked deleted before the entry is removed, and then the owner link is
        // dropped.
        this.deleted = true;
        this.shape.Delete();
        this.owner = null;
      }
    }

    private void EnsureNotDeleted()
    {
      if (this.deleted)
        throw new ObjectDisposedException("Signature");
    }

    public void Sign(X509Certificate2 certificate, Stream signatureImage, SignatureDetails details)
    {
      if (certificate == null)
        throw new ArgumentNullException(nameof (certificate));
      if (details == null)
        throw new ArgumentNullException(nameof (details));
      if (signatureImage == null)
        throw new ArgumentNullException(nameof (signatureImage));
      // IsSignatureLine runs EnsureNotDeleted, so a deleted item throws ObjectDisposedException
      // here, before the later check.
      if (!this.IsSignatureLine)
        throw new InvalidOperationException(ResourceStrings.ExceptionSignatureLineSigImageOnInvisibleSigLine2);
      this.EnsureNotDeleted();
      // An image signature carries empty text. The text overload passes no image, and the
      // non-visible overload passes neither.
      SignatureInfo info = SignatureItem.CreateSignatureInfo(certificate, signatureImage, string.Empty, details);
      this.shape.Attach(info);
    }

    public void Sign(X509Certificate2 certificate, string signatureText, SignatureDetails details)
    {
      if (certificate == null)
        throw new ArgumentNullException(nameof (certificate));
      if (details == null)
        throw new ArgumentNullException(nameof (details));
      if (!this.IsSignatureLine)
        throw new InvalidOperationException(ResourceStrings.ExceptionSignatureLineSigTextOnInvisibleSigLine2);
      this.EnsureNotDeleted();
      SignatureInfo info = SignatureItem.CreateSignatureInfo(certificate, null, signatureText, details);
      this.shape.Attach(info);
    }

    public void Sign(X509Certificate2 certificate, SignatureDetails details)
    {
      if (certificate == null)
        throw new ArgumentNullException(nameof (certificate));
      if (details == null)
        throw new ArgumentNullException(nameof (details));
      // A non-visible signature must not have a line shape, while the two line overloads require
      // one.
      if (this.IsSignatureLine)
        throw new InvalidOperationException(ResourceStrings.ExceptionSignatureLineMissingSigOnVisibleSigLine2);
      this.EnsureNotDeleted();
      SignatureInfo info = SignatureItem.CreateSignatureInfo(certificate, null, null, details);
      this.shape.Attach(info);
    }

    public void Countersign(X509Certificate2 certificate)
    {
      if (certificate == null)
        throw new ArgumentNullException(nameof (certificate));
      if (this.shape.Container.SkipValidation)
        throw new InvalidOperationException(ResourceStrings.SignatureCannotCountersignInDigitalSignatureOnlyMode2);
      this.EnsureNotDeleted();
      SignatureInfo info = this.shape.Signature;
      if (info == null)
        throw new InvalidOperationException(ResourceStrings.ExceptionSignatureLineCountersignNotSignedFile2);
      // The existing info is changed in place: only the certificate and signing time are replaced,
      // and all other stored fields are kept.
      info.Certificate = certificate;
      info.SigningTime = DateTime.UtcNow;
      this.shape.Attach(info);
    }

    private static SignatureInfo CreateSignatureInfo(
      X509Certificate2 certificate,
      Stream signatureImage,
      string signatureText,
      SignatureDetails details)
    {
      byte[] signatureImageBytes = null;
      // Reads from the current position to the end, so a stream that is partly read contributes
      // only its remaining bytes.
      if (signatureImage != null)
        signatureImageBytes = StreamExtensions.ReadBytesLong(signatureImage, signatureImage.Length - signatureImage.Position);
      // Stored alongside the digest below, which is SHA-256 over the certificate's raw bytes.
      string hashAlgorithm = "sha256";
      byte[] rawCertData = certificate.GetRawCertData();
      byte[] signatureCertificateDigest;
      using (SHA256 shA256 = SHA256.Create())
        signatureCertificateDigest = shA256.ComputeHash(rawCertData);
      byte[] serialNumber = certificate.GetSerialNumber();
      // GetSerialNumber returns little-endian bytes, the order BigInteger reads, so bytes 01 02
      // become 0x0201, written as "513".
      BigInteger bigInteger = new BigInteger(serialNumber);
      string serialDecimalString = bigInteger.ToString(CultureInfo.InvariantCulture);
      return new SignatureInfo()
      {
        Certificate = certificate,
        SignatureText = signatureText,
        SignatureImage = signatureImageBytes,
        Address1 = details.Address1,
        Address2 = details.Address2,
        ApplicationVersion = details.ApplicationVersion,
        City = details.City,
        SignerRole = details.ClaimedRole,
        ColorDepth = details.ColorDepth,
        CommitmentTypeQualifier = details.CommitmentTypeQualifier,
        CountryName = details.CountryName,
        CommitmentTypeDescription = details.CommitmentTypeDescription,
        HorizontalResolution = details.HorizontalResolution,
        Monitors = details.Monitors,
        OfficeVersion = details.OfficeVersion,
        PostalCode = details.PostalCode,
        SignatureComments = details.SignatureComments,
        StateOrProvince = details.StateOrProvince,
        VerticalResolution = details.VerticalResolution,
        WindowsVersion = details.WindowsVersion,
        AdditionalText = hashAlgorithm,
        DigestValue = signatureCertificateDigest,
        IssuerName = certificate.Issuer,
        SerialNumber = serialDecimalString,
        SigningTime = DateTime.UtcNow
      };
    }
  }
}
