/*
 * Produces a PKCS#7/CMS signature for a PDF in two steps, using BouncyCastle ASN.1 types to
 * assemble the structures. Prepare runs first: it checks the chain, maps the chosen format to
 * filter and subfilter names, collects CRL bytes and OCSP responses, estimates the signature size,
 * and returns a SigningContext as opaque custom data. Build must receive that same object. It
 * digests the content stream, builds and DER-encodes the signed attributes, and has the context's
 * generator sign those bytes. It then wraps the result in a SignedData container. When no custom
 * generator is set, PrivateKeySignatureGenerator signs with the first certificate's private key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Security;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;

namespace GrapeCity.Documents.Pdf
{
  /// <summary>
  /// Builds detached or embedded-digest PKCS#7 signatures; the settings live in plain fields read
  /// by Prepare, Build and the private-key generator, so changing a property between Prepare and
  /// Build can make the two disagree.
  /// </summary>
  class Pkcs7SignatureBuilder : ISignatureBuilder
  {
    /// <summary>
    /// Fallback used by PrivateKeySignatureGenerator when HashAlgorithm is null and the format is
    /// not adbe_pkcs7_sha1.
    /// </summary>
    internal static readonly OID DefaultHashAlgorithm = OID.HashAlgorithms.SHA1;
    internal const SignatureFormat DefaultFormat = SignatureFormat.adbe_pkcs7_detached;

    /// <summary>
    /// When left null, SigningContext substitutes a PrivateKeySignatureGenerator built from this
    /// builder.
    /// </summary>
    IPkcs7SignatureGenerator signatureGenerator;
    OID hashAlgorithm = DefaultHashAlgorithm;
    SignatureFormat format;
    /// <summary>
    /// Each entry is resolved to raw CRL bytes by GetCrlBytes during Prepare.
    /// </summary>
    IList<object> crls;
    /// <summary>
    /// OCSP is only fetched when the chain has at least two certificates, because each request
    /// needs the next certificate as issuer.
    /// </summary>
    bool includeOcsp;
    /// <summary>
    /// Element 0 is the signer; the OCSP loop treats element i+1 as the issuer of element i, so
    /// order matters.
    /// </summary>
    X509Certificate2[] certificateChain;

    /// <summary>
    /// Creates a new instance of the <see cref="Pkcs7SignatureBuilder"/> class.
    /// </summary>
    public Pkcs7SignatureBuilder()
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Pkcs7SignatureBuilder"/> class.
    /// </summary>
    /// <param name="signingCertificate">A signing certificate.</param>
    /// <param name="format">A format of the PKCS#7 signature to produce.</param>
    /// <param name="hashAlgorithm">A hash algorithm used for calculating digests
    /// During signing.</param>
    public Pkcs7SignatureBuilder(X509Certificate2 signingCertificate, SignatureFormat format = SignatureFormat.adbe_pkcs7_detached, OID hashAlgorithm = null)
    {
      // A one-element chain means Prepare never collects OCSP responses, even with IncludeOcsp
      // set.
      this.certificateChain = new X509Certificate2[] { signingCertificate };
      this.format = format;
      // A null value is kept as is; PrivateKeySignatureGenerator replaces it with
      // DefaultHashAlgorithm.
      this.hashAlgorithm = hashAlgorithm;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Pkcs7SignatureBuilder"/> class.
    /// </summary>
    /// <param name="certificateChain">A signing certificate chain.</param>
    /// <param name="format">A format of the PKCS#7 signature to produce.</param>
    /// <param name="hashAlgorithm">A hash algorithm used for calculating digests
    /// During signing.</param>
    public Pkcs7SignatureBuilder(X509Certificate2[] certificateChain, SignatureFormat format = SignatureFormat.adbe_pkcs7_detached, OID hashAlgorithm = null)
    {
      this.certificateChain = certificateChain;
      this.format = format;
      this.hashAlgorithm = hashAlgorithm;
    }

    /// <summary>
    /// Returns the signed-attribute set: content type and message digest always, a revocation
    /// attribute when the context holds CRLs or OCSP responses, and a signing-certificate-v2
    /// attribute for CAdES. The digest argument is whatever Build passes, which is a double hash in
    /// the sha1 format.
    /// </summary>
    DerSet BuildSignedAttributes(SigningContext context, byte[] digest)
    {
      try
      {
        Asn1EncodableVector attributes = new Asn1EncodableVector();

        Asn1EncodableVector attribute = new Asn1EncodableVector();
        attribute.Add(new DerObjectIdentifier(OID.PKCS7.CONTENT_TYPE.ID));
        attribute.Add(new DerSet(new DerObjectIdentifier(OID.PKCS7.PKCS7_DATA.ID)));
        attributes.Add(new DerSequence(attribute));
        attribute = new Asn1EncodableVector();
        attribute.Add(new DerObjectIdentifier(OID.PKCS7.MESSAGE_DIGEST.ID));
        attribute.Add(new DerSet(new DerOctetString(digest)));
        attributes.Add(new DerSequence(attribute));
        // The revocation attribute is omitted entirely when both lists are empty, rather than
        // written empty.
        if (context.OcspResponses.Count > 0 || context.Revocations.Count > 0)
        {
          attribute = new Asn1EncodableVector();
          attribute.Add(new DerObjectIdentifier(OID.PKCS7.ADBE_REVOCATION.ID));
          Asn1EncodableVector revocationInfo = new Asn1EncodableVector();
          if (context.Revocations.Count > 0)
          {
            Asn1EncodableVector crlList = new Asn1EncodableVector();
            foreach (byte[] c in context.Revocations)
            {
              // Each stored CRL must be a parseable ASN.1 object; a malformed one throws here and
              // surfaces as the PdfSecurityException below.
              Asn1InputStream ain = new Asn1InputStream(new MemoryStream(c));
              crlList.Add(ain.ReadObject());
            }
            // CRLs go under explicit tag 0 and OCSP responses under tag 1 of the same revocation
            // sequence.
            revocationInfo.Add(new DerTaggedObject(true, 0, new DerSequence(crlList)));
          }
          if (context.OcspResponses.Count > 0)
          {
            Asn1EncodableVector ocspList = new Asn1EncodableVector();
            foreach (byte[] ocsp in context.OcspResponses)
            {
              DerOctetString derOctetString = new DerOctetString(ocsp);

              // Build revocation object
              Asn1EncodableVector rev2 = new Asn1EncodableVector();
              rev2.Add(OcspObjectIdentifiers.PkixOcspBasic);
              rev2.Add(derOctetString);
              // Each raw response is wrapped as an enumerated status of 0 followed by tagged
              // responseBytes, which hold the basic-response type identifier and the octets.
              DerEnumerated den = new DerEnumerated(0);
              Asn1EncodableVector rev3 = new Asn1EncodableVector();
              rev3.Add(den);
              rev3.Add(new DerTaggedObject(true, 0, new DerSequence(rev2)));
              ocspList.Add(new DerSequence(rev3));
            }

            // Set revocation object
            revocationInfo.Add(new DerTaggedObject(true, 1, new DerSequence(ocspList)));
          }
          attribute.Add(new DerSet(new DerSequence(revocationInfo)));
          attributes.Add(new DerSequence(attribute));
        }
        // Only the CAdES format adds a signing-certificate attribute; the other formats skip it.
        if (format == SignatureFormat.ETSI_CAdES_detached)
        {
          // RFC 5126.
          // Get the signing certificate
          attribute = new Asn1EncodableVector();
          attribute.Add(new DerObjectIdentifier(OID.PKCS7.AA_SIGNING_CERTIFICATE_V2.ID));
          Asn1EncodableVector signingCertificateV2 = new Asn1EncodableVector();
          AlgorithmIdentifier algoId = new AlgorithmIdentifier(new DerObjectIdentifier(context.Generator.HashAlgorithm.ID));
          signingCertificateV2.Add(algoId);
          // Hashes the DER encoding of the signer certificate (Certificates[0]) with the context
          // digest. That digest was created from Generator.HashAlgorithm, so it matches the
          // algorithm identifier written just above.
          byte[] hash = SecurityUtils.ComputeDigest(context.Digest, context.Certificates[0].GetEncoded());
          signingCertificateV2.Add(new DerOctetString(hash));
          // The three nested sequences form the attribute value, a list of certificate ids, and
          // the single id holding algorithm and hash.
          attribute.Add(new DerSet(new DerSequence(new DerSequence(new DerSequence(signingCertificateV2)))));
          attributes.Add(new DerSequence(attribute));
        }
        return new DerSet(attributes);
      }
      catch (Exception ex)
      {
        // Any failure in building the attributes, including a bad CRL or OCSP blob, is reported as
        // this one exception with the cause attached.
        throw new PdfSecurityException("Failed to generate data to sign when building PKCS#7 signature.", ex);
      }
    }

    /// <summary>
    /// These DER bytes are exactly what gets signed. The same DerSet is embedded in the container,
    /// so a verifier that re-encodes it obtains identical bytes.
    /// </summary>
    byte[] EncodeSignedAttributes(DerSet signedAttributes)
    {
      try
      {
        return signedAttributes.GetEncoded(Asn1Encodable.Der);
      }
      catch (Exception ex)
      {
        throw new PdfException("Failed to encode DerSet.", ex);
      }
    }

    /// <summary>
    /// Assembles the ContentInfo/SignedData structure around an already computed signature value.
    /// The messageDigest argument is the single content hash, used only by the sha1 format.
    /// </summary>
    byte[] BuildSignatureContainer(SigningContext context, byte[] signedValue, DerSet signedAttributes, byte[] messageDigest)
    {
      try
      {
        byte[] sigOut = signedValue;
        Org.BouncyCastle.X509.X509Certificate cert = context.Certificates[0];
        Asn1EncodableVector digestAlgorithms = new Asn1EncodableVector();
        Asn1EncodableVector algorithm = new Asn1EncodableVector();
        algorithm.Add(new DerObjectIdentifier(context.Generator.HashAlgorithm.ID));
        algorithm.Add(DerNull.Instance);
        digestAlgorithms.Add(new DerSequence(algorithm));
        Asn1EncodableVector contentTypeValue = new Asn1EncodableVector();
        contentTypeValue.Add(new DerObjectIdentifier(OID.PKCS7.PKCS7_DATA.ID));
        // In the sha1 format the content hash is embedded in the content info. The detached
        // formats carry only the content type, because the signed data lives in the PDF.
        if (format == SignatureFormat.adbe_pkcs7_sha1)
        {
          contentTypeValue.Add(new BerTaggedObject(0, new DerOctetString(messageDigest)));
        }
        DerSequence digestedData = new DerSequence(contentTypeValue);

        // Every chain certificate is copied into the certificates field by re-parsing its
        // encoding.
        Asn1EncodableVector certList = new Asn1EncodableVector();
        foreach (Org.BouncyCastle.X509.X509Certificate c2 in context.Certificates)
        {
          Asn1InputStream tempstream = new Asn1InputStream(new MemoryStream(c2.GetEncoded()));
          certList.Add(tempstream.ReadObject());
        }
        DerSet dercertList = new DerSet(certList);

        // RFC 2313, RFC 5652 (CMS)
        Asn1EncodableVector signerInfo = new Asn1EncodableVector();
        // SignerInfo version 1 pairs with the issuer-and-serial signer identifier built next.
        signerInfo.Add(new DerInteger(1));
        Asn1EncodableVector issuerAndSerialNumberValues = new Asn1EncodableVector();
        // The signer is identified by the issuer and serial number of the first certificate, which
        // must be the one whose key produced signedValue.
        issuerAndSerialNumberValues.Add(SecurityUtils.GetIssuerField(cert.GetTbsCertificate()));
        issuerAndSerialNumberValues.Add(new DerInteger(cert.SerialNumber));
        signerInfo.Add(new DerSequence(issuerAndSerialNumberValues));   // issuerAndSerialNumber
        Asn1EncodableVector digestAlgorithm = new Asn1EncodableVector();
        digestAlgorithm.Add(new DerObjectIdentifier(context.Generator.HashAlgorithm.ID));
        digestAlgorithm.Add(DerNull.Instance);
        signerInfo.Add(new DerSequence(digestAlgorithm));
        // Implicit tag 0 replaces the SET tag of the signed attributes; verifiers restore it to
        // recheck the signature over the bytes from EncodeSignedAttributes.
        signerInfo.Add(new DerTaggedObject(false, 0, signedAttributes));
        Asn1EncodableVector digestEncryptionAlgorithm = new Asn1EncodableVector();
        // The sha1 format writes a fixed algorithm identifier; the other formats take it from the
        // generator, RSA or DSA for the default generator.
        if (format == SignatureFormat.adbe_pkcs7_sha1)
        {
          digestEncryptionAlgorithm.Add(new DerObjectIdentifier("1.2.840.113549.1.1.5"));
        }
        else
        {
          digestEncryptionAlgorithm.Add(new DerObjectIdentifier(context.Generator.DigestEncryptionAlgorithm.ID));
        }
        digestEncryptionAlgorithm.Add(DerNull.Instance);
        signerInfo.Add(new DerSequence(digestEncryptionAlgorithm));
        signerInfo.Add(new DerOctetString(sigOut));

        // Timestamp as described in https://www.adobe.com/devnet-docs/acrobatetk/tools/DigSig/Acrobat_DigitalSignatures_in_PDF.pdf
        if (context.DocumentProperties.TimeStamp != null)
        {
          // The timestamp is requested over the signature value, not the document content; a null
          // token leaves out the unsigned attributes.
          byte[] timeStampToken = context.DocumentProperties.TimeStamp.GetTimeStampToken(sigOut);
          if (timeStampToken != null)
          {
            Asn1InputStream tempstream = new Asn1InputStream(new MemoryStream(timeStampToken));
            Asn1EncodableVector unauthenticatedAttributes = new Asn1EncodableVector();
            Asn1EncodableVector v7 = new Asn1EncodableVector();
            v7.Add(new DerObjectIdentifier(OID.PKCS7.TIME_STAMP_TOKEN.ID));
            // The token must decode to an ASN.1 sequence; anything else fails this cast and
            // becomes the PdfException below.
            var v8 = (Asn1Sequence)tempstream.ReadObject();
            v7.Add(new DerSet(v8));
            unauthenticatedAttributes.Add(new DerSequence(v7));
            signerInfo.Add(new DerTaggedObject(false, 1, new DerSet(unauthenticatedAttributes)));
          }
        }

        // SignedData body in field order: version, digest algorithms, content info, certificates
        // under implicit tag 0, and the single-signer set.
        Asn1EncodableVector body = new Asn1EncodableVector();
        body.Add(new DerInteger(1));
        body.Add(new DerSet(digestAlgorithms));
        body.Add(digestedData);
        body.Add(new DerTaggedObject(false, 0, dercertList));
        body.Add(new DerSet(new DerSequence(signerInfo)));

        Asn1EncodableVector content = new Asn1EncodableVector();
        content.Add(new DerObjectIdentifier(OID.PKCS7.PKCS7_SIGNED_DATA.ID));
        // The outer ContentInfo labels the body as signed data and places it under explicit tag 0.
        content.Add(new DerTaggedObject(0, new DerSequence(body)));

        MemoryStream bOut = new MemoryStream();
        Asn1OutputStream dout = Asn1OutputStream.Create(bOut);
        dout.WriteObject(new DerSequence(content));
        // Disposing the ASN.1 stream first makes sure all output is written; MemoryStream.ToArray
        // still works after the stream is closed.
        dout.Dispose();
        return bOut.ToArray();
      }
      catch (Exception ex)
      {
        throw new PdfException("Failed to build PKCS#7 signature container.", ex);
      }
    }

    /// <summary>
    /// Resolves one CRL entry to raw bytes. A byte array is returned unchanged. A Uri, a URL
    /// string, or a certificate whose CRL URL is read out of it is downloaded through
    /// SecurityUtils.GetCRL. Other types throw, and a failed download throws PdfSecurityException.
    /// </summary>
    byte[] GetCrlBytes(object crl)
    {
      byte[] result = crl as byte[];
      if (result != null)
      {
        return result;
      }
      Uri uri = crl as Uri;
      if (uri == null)
      {
        string url = crl as string;
        if (url != null)
        {
          // A malformed string makes the Uri constructor throw before any download is tried.
          uri = new Uri(url);
        }
        else
        {
          var cert2 = crl as System.Security.Cryptography.X509Certificates.X509Certificate2;
          if (cert2 != null)
          {
            uri = new Uri(SecurityUtils.GetCRLURL(cert2));
          }
        }
      }
      if (uri == null)
      {
        throw new Exception(string.Format(Strings.SignatureUnsupportedObjectInCrlList, uri));
      }

      // This is a network call made during Prepare, so download failures surface before any
      // signing happens.
      byte[] crlData = SecurityUtils.GetCRL(uri);
      if (crlData == null)
      {
        throw new PdfSecurityException(string.Format(Strings.SignatureCantDownloadCrl, uri));
      }
      else
      {
        return crlData;
      }
    }


    /// <summary>
    /// Gets/sets a hash algorithm used for calculating digests during signing.
    /// </summary>
    public OID HashAlgorithm { get => hashAlgorithm; set => hashAlgorithm = value; }

    /// <summary>
    /// Gets/sets a signing certificate chain.
    /// </summary>
    public X509Certificate2[] CertificateChain { get => certificateChain; set => certificateChain = value; }

    /// <summary>
    /// Gets/sets a custom provider of a PKCS#7 signature.
    /// </summary>
    public IPkcs7SignatureGenerator SignatureGenerator { get => signatureGenerator; set => signatureGenerator = value; }

    /// <summary>
    /// Gets/sets a format of the PKCS#7 signature to produce.
    /// </summary>
    public SignatureFormat Format { get => format; set => format = value; }

    /// <summary>
    /// Gets/sets CRLs to add to the PKCS#7 signature.
    /// </summary>
    /// <remarks>
    /// CRLs can be specified by an HTTP URI, a byte array, or an instance of
    /// <see cref="System.Security.Cryptography.X509Certificates.X509Certificate2"/>.
    /// </remarks>
    public IList<object> Crls { get => crls; set => crls = value; }

    /// <summary>
    /// Gets/sets a value indicating whether to include OCSP information to the
    /// PKCS#7 signature.
    /// </summary>
    public bool IncludeOcsp { get => includeOcsp; set => includeOcsp = value; }

    /// <summary>
    /// Hidden from editor completion. Must run before Build, because the customData it outputs is
    /// the SigningContext that Build casts back.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Prepare(EldeRaDocument doc, out string filter, out string subFilter,
      out int approximateSize, out object customData)
    {
      // A null or empty chain is rejected up front, since every later step reads certificate 0.
      if (certificateChain == null || certificateChain.Length == 0)
        throw new ArgumentException(Strings.SignatureCertificateChainEmpty);

      // Each format maps to a fixed filter/subfilter pair written into the signature dictionary;
      // any other enum value throws.
      switch (format)
      {
        case SignatureFormat.adbe_pkcs7_detached:
          filter = "Adobe.PPKLite";
          subFilter = "adbe.pkcs7.detached";
          break;

        case SignatureFormat.adbe_pkcs7_sha1:
          filter = "Adobe.PPKMS";
          subFilter = "adbe.pkcs7.sha1";
          break;

        case SignatureFormat.ETSI_CAdES_detached:
          filter = "Adobe.PPKLite";
          subFilter = "ETSI.CAdES.detached";
          break;

        default:
          throw new InvalidOperationException();
      }

      // Collect CRls list
      List<byte[]> crlBytes = new List<byte[]>();
      // A null or empty Crls list simply yields no revocation data.
      if (crls != null && crls.Count > 0)
      {
        foreach (object obj2 in crls)
        {
          crlBytes.Add(GetCrlBytes(obj2));
        }
      }

      // The chain is converted once to BouncyCastle certificates; Certificates[0] in the context
      // is therefore the signer.
      var chain = new Org.BouncyCastle.X509.X509Certificate[certificateChain.Length];
      for (int i = 0; i < certificateChain.Length; i++)
      {
        chain[i] = Org.BouncyCastle.Security.DotNetUtilities.FromX509Certificate(certificateChain[i]);
      }
      // Collect OCSP
      List<byte[]> ocsps = new List<byte[]>();
      // For a three-certificate chain the loop queries pairs (0,1) and (1,2); the root gets no
      // request, and null responses are skipped.
      if (includeOcsp && this.certificateChain.Length > 1)
      {
        for (int i = 0; i < certificateChain.Length - 1; i++)
        {
          Org.BouncyCastle.X509.X509Certificate cert = chain[i];
          Org.BouncyCastle.X509.X509Certificate issuer = chain[i+1];
          byte[] ocsp = SecurityUtils.GetOcspResponseBytes(cert, issuer, null);
          if (ocsp != null)
          {
            ocsps.Add(ocsp);
          }
        }
      }

      // Estimated reserve for the signature contents. For example, two CRLs of 1000 and 2000 bytes
      // give 8192 + 1010 + 2010 = 11212. That total grows by 4192 if any OCSP response exists and
      // by another 4192 if a timestamp is configured.
      approximateSize = 8 * 1024;
      foreach (byte[] crlByte in crlBytes)
      {
        approximateSize += crlByte.Length + 10;
      }
      if (ocsps.Count > 0)
      {
        approximateSize += 4192;
      }
      if (doc.SignatureProps.TimeStamp != null)
      {
        approximateSize += 4192;
      }
      // Creating the context here also resolves the generator, so private-key errors from
      // PrivateKeySignatureGenerator are raised by Prepare.
      customData = new SigningContext(this, doc, signatureGenerator, chain, crlBytes, ocsps);
    }

    /// <summary>
    /// Called with the byte ranges to sign and the context from Prepare. It returns the DER-encoded
    /// SignedData that goes into the signature's contents.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public byte[] Build(EldeRaDocument doc, System.IO.Stream contentToSign, object customData)
    {
      var ctx = (SigningContext)customData;
      // Hashes the whole stream with the digest chosen by the generator's hash algorithm.
      byte[] msgDigest = SecurityUtils.ComputeDigestFromStream(ctx.Digest, contentToSign);

      // AdobePPKMS mode: sha(msgDigest)
      byte[] newmsgDigest = msgDigest;
      // In the sha1 format the signed attributes carry the hash of the hash, while the container
      // still receives the single hash.
      if (this.format == SignatureFormat.adbe_pkcs7_sha1)
      {
        newmsgDigest = SecurityUtils.ComputeDigest(ctx.Digest, msgDigest);
      }

      DerSet signedAttributes = this.BuildSignedAttributes(ctx, newmsgDigest);
      byte[] dataToSign = this.EncodeSignedAttributes(signedAttributes);
      // Only the encoded attributes are signed, never the content itself; the message-digest
      // attribute links the two.
      byte[] signedValue = ctx.Generator.SignData(dataToSign);
      byte[] sigOut = BuildSignatureContainer(ctx, signedValue, signedAttributes, msgDigest);
      return sigOut;
    }

    /// <summary>
    /// Carries everything Prepare collected to Build. The chain, CRL and OCSP lists are fixed here,
    /// and the digest is derived from the generator's hash algorithm.
    /// </summary>
    class SigningContext
    {
      public readonly EldeRaDocument Document;
      public readonly IPkcs7SignatureGenerator Generator;
      public readonly IDigest Digest;
      public readonly Org.BouncyCastle.X509.X509Certificate[] Certificates;
      public readonly List<byte[]> Revocations;
      public readonly List<byte[]> OcspResponses;


      public SigningContext(Pkcs7SignatureBuilder builder, EldeRaDocument document, IPkcs7SignatureGenerator generator, Org.BouncyCastle.X509.X509Certificate[] certificates, List<byte[]> revocations, List<byte[]> ocspResponses)
      {
        this.Document = document;
        if (generator == null)
        {
          generator = new PrivateKeySignatureGenerator(builder);
        }
        this.Generator = generator;
        // With a custom generator, its HashAlgorithm decides the digest used for the content, the
        // attributes and the algorithm identifiers.
        this.Digest = SecurityUtils.CreateDigest(generator.HashAlgorithm);
        this.Certificates = certificates;
        this.Revocations = revocations;
        this.OcspResponses = ocspResponses;
      }

      /// <summary>
      /// Read live from the document, so a timestamp configured after Prepare is still used by
      /// Build.
      /// </summary>
      public SignatureProperties DocumentProperties => this.Document.SignatureProps;
    }

    /// <summary>
    /// Default signer that uses the private key of the first chain certificate. It accepts only RSA
    /// or DSA keys and rejects other key types when constructed.
    /// </summary>
    class PrivateKeySignatureGenerator : IPkcs7SignatureGenerator
    {
      public readonly X509Certificate2 Certificate;
      readonly OID digestEncryptionAlgorithm;
      readonly OID hashAlgorithm;

      public PrivateKeySignatureGenerator(Pkcs7SignatureBuilder builder)
      {
        // The sha1 format forces SHA-1; otherwise the builder's hash is used, or the default when
        // that is null.
        this.hashAlgorithm = (builder.Format == SignatureFormat.adbe_pkcs7_sha1) ? OID.HashAlgorithms.SHA1 : builder.HashAlgorithm ?? Pkcs7SignatureBuilder.DefaultHashAlgorithm;
        Certificate = builder.CertificateChain[0];

        AsymmetricAlgorithm key;
        try
        {
          // Reading PrivateKey can throw, for example when the key is not accessible; that is
          // wrapped so callers see one exception type.
          key = Certificate.PrivateKey;
        }
        catch (Exception ex)
        {
          throw new PdfSecurityException("Can't get PrivateKey from the certificate.", ex);
        }
        if (key is RSA)
        {
          digestEncryptionAlgorithm = OID.EncryptionAlgorithms.RSA;
        }
        else if (key is DSA)
        {
          digestEncryptionAlgorithm = OID.EncryptionAlgorithms.DSA;
        }
        else
        {
          throw new PdfSecurityException("Certificate has unsupported PrivateKey format.");
        }
      }

      public OID HashAlgorithm => this.hashAlgorithm;

      public OID DigestEncryptionAlgorithm => this.digestEncryptionAlgorithm;

      /// <summary>
      /// Signs the DER-encoded attributes; the key type decides the algorithm, and RSA uses PKCS#1
      /// v1.5 padding.
      /// </summary>
      public byte[] SignData(byte[] data)
      {
        byte[] sig;
        using (var msInput = new MemoryStream(data))
        {
          if (Certificate.PrivateKey is RSA rsa)
          {
            // Calculate signature
            HashAlgorithmName hash;
            if (hashAlgorithm == OID.HashAlgorithms.MD5)
            {
              hash = HashAlgorithmName.MD5;
            }
            else if (hashAlgorithm == OID.HashAlgorithms.SHA1)
            {
              hash = HashAlgorithmName.SHA1;
            }
            else if (hashAlgorithm == OID.HashAlgorithms.SHA256)
            {
              hash = HashAlgorithmName.SHA256;
            }
            else if (hashAlgorithm == OID.HashAlgorithms.SHA384)
            {
              hash = HashAlgorithmName.SHA384;
            }
            else if (hashAlgorithm == OID.HashAlgorithms.SHA512)
            {
              hash = HashAlgorithmName.SHA512;
            }
            else
            {
              // Hash OIDs outside the five listed fall back to a name built from the OID's Name,
              // which the RSA provider must recognise or SignData fails.
              hash = new HashAlgorithmName(hashAlgorithm.Name);
            }
            sig = rsa.SignData(data, hash, RSASignaturePadding.Pkcs1);
          }
          else if (Certificate.PrivateKey is DSA dsa)
          {
            sig = dsa.SignData(data, HashAlgorithmName.SHA1);
          }
          else
          {
            throw new InvalidOperationException();
          }
        }

        return sig;
      }
    }

    /// <summary>
    /// Specifies a format of the PKCS#7 signature.
    /// </summary>
    public enum SignatureFormat
    {
      /// <summary>
      /// The adbe.pkcs7.detached format.
      /// </summary>
      adbe_pkcs7_detached = 0,

      /// <summary>
      /// The ETSI.CAdES.detached format.
      /// </summary>
      ETSI_CAdES_detached = 1,

      /// <summary>
      /// The adbe.pkcs7.sha1 format.
      /// </summary>
      [Obsolete("Deprecated in PDF 2.0")]
      adbe_pkcs7_sha1 = 2,
    }
  }
}
