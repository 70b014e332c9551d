using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;

namespace GrapeCity.Documents.Pdf.Security
{
    /// <summary>
    /// Reads a signature's Contents and checks it against the signed bytes of the document, which
    /// are handed in through <see cref="Update"/>. A PKCS#7/CMS signature (detached, or
    /// adbe.pkcs7.sha1 with the SHA-1 of the bytes as its content) is checked through its signer
    /// info; an adbe.x509.rsa_sha1 signature is a PKCS#1 value checked with the certificate given.
    /// </summary>
    internal class SignatureParser : ISignatureParser
    {
        private readonly MemoryStream signedBytes = new MemoryStream();
        private readonly byte[] contents;
        private readonly string subFilter;
        private readonly CmsSignedData cms;
        private readonly SignerInformation signer;
        private readonly byte[] rsaSignature;

        /// <summary>Every certificate the signature carries.</summary>
        internal readonly List<X509Certificate> signingCerts = new List<X509Certificate>();

        /// <summary>The signer's certificate: the chain of issuers is followed from it.</summary>
        internal readonly X509Certificate issuerCert;

        /// <summary>An adbe.x509.rsa_sha1 signature: the PKCS#1 value and the signer's certificate.</summary>
        public SignatureParser(byte[] contents, byte[] certificate)
        {
            this.contents = contents;
            subFilter = Signature.X509RsaSha1SubFilter;
            rsaSignature = Asn1OctetString.GetInstance(Asn1Object.FromByteArray(contents)).GetOctets();
            issuerCert = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificate);
            signingCerts.Add(issuerCert);
        }

        /// <summary>A PKCS#7/CMS signature of the given subfilter.</summary>
        public SignatureParser(byte[] contents, string subFilter)
        {
            this.contents = contents;
            this.subFilter = subFilter;
            cms = new CmsSignedData(contents);
            foreach (X509Certificate c in cms.GetCertificates().EnumerateMatches(null))
                signingCerts.Add(c);
            signer = cms.GetSignerInfos().GetSigners().Cast<SignerInformation>().FirstOrDefault();
            if (signer != null)
                issuerCert = cms.GetCertificates().EnumerateMatches(signer.SignerID).Cast<X509Certificate>().FirstOrDefault();
        }

        /// <summary>Takes the next signed bytes of the document.</summary>
        public void Update(byte[] buffer, int offset, int count) => signedBytes.Write(buffer, offset, count);

        public X509Certificate2 SigningCertificate => issuerCert == null ? null : new X509Certificate2(issuerCert.GetEncoded());

        public IList<X509Certificate2> SigningCertificateChain
            => signingCerts.Select(c => new X509Certificate2(c.GetEncoded())).ToList();

        public DateTime? SigningTime
        {
            get
            {
                var attr = signer?.SignedAttributes?[CmsAttributes.SigningTime];
                if (attr == null || attr.AttrValues.Count == 0)
                    return null;
                return Time.GetInstance(attr.AttrValues[0]).ToDateTime();
            }
        }

        public string HashAlgorithm => signer != null ? signer.DigestAlgOid : Org.BouncyCastle.Asn1.Oiw.OiwObjectIdentifiers.IdSha1.Id;

        public string EncryptionAlgorithm => signer != null ? signer.EncryptionAlgOid : Org.BouncyCastle.Asn1.Pkcs.PkcsObjectIdentifiers.RsaEncryption.Id;

        /// <summary>A document time stamp (ETSI.RFC3161): the content is a time stamp token.</summary>
        public bool IsTcp => subFilter == Signature.EtsiRfc3161SubFilter;

        public byte[] GetSignatureData() => contents;

        public bool VerifySignatureValue()
        {
            byte[] data = signedBytes.ToArray();
            try
            {
                if (rsaSignature != null)
                {
                    var verifier = SignerUtilities.GetSigner("SHA1withRSA");
                    verifier.Init(false, issuerCert.GetPublicKey());
                    verifier.BlockUpdate(data, 0, data.Length);
                    return verifier.VerifySignature(rsaSignature);
                }
                if (signer == null || issuerCert == null)
                    return false;
                if (subFilter == Signature.Pkcs7Sha1SubFilter)
                {
                    // The encapsulated content is the SHA-1 of the signed bytes.
                    byte[] content = null;
                    if (cms.SignedContent != null)
                    {
                        using (var ms = new MemoryStream())
                        {
                            cms.SignedContent.Write(ms);
                            content = ms.ToArray();
                        }
                    }
                    byte[] hash = DigestUtilities.CalculateDigest("SHA1", data);
                    return content != null && content.SequenceEqual(hash) && signer.Verify(issuerCert);
                }
                var detached = new CmsSignedData(new CmsProcessableByteArray(data), contents);
                var detachedSigner = detached.GetSignerInfos().GetSigners().Cast<SignerInformation>().First();
                return detachedSigner.Verify(issuerCert);
            }
            catch (Exception e) when (e is CmsException || e is SecurityUtilityException || e is InvalidOperationException)
            {
                return false;
            }
        }

        public void Dispose() => signedBytes.Dispose();
    }
}
