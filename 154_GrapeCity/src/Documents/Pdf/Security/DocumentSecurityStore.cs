using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace GrapeCity.Documents.Pdf.Security
{
    /// <summary>
    /// Wraps the document's security store dictionary: one top-level array of shared streams per
    /// kind (CRLs, OCSPs, Certs) and a VRI dictionary that maps each signature name to arrays
    /// pointing at those same streams.
    /// </summary>
    public class DocumentSecurityStore : PdfDictWrapper
    {
        internal readonly DocumentCore DocumentContext;

        public EldeRaDocument Doc => DocumentContext.Doc;

        /// <summary>
        /// Starts with an empty detached dictionary; Load swaps in the parsed one, so anything
        /// added before Load is dropped.
        /// </summary>
        internal DocumentSecurityStore(DocumentCore o)
            : base(new PdfDict())
        {
            DocumentContext = o;
        }

        /// <summary>
        /// Binds the parsed dictionary's object id to this wrapper so later lookups by that id
        /// resolve here instead of creating a second wrapper.
        /// </summary>
        internal void Load(PdfDocumentParser ctx, IPdfDict obj)
        {
            EldeRaDocument.ParserLog?.BeginParseValue(GetType(), obj);

            m_PdfObject = obj;
            IsLoaded = true;
            Doc.BindObjectId(obj, this);

            EldeRaDocument.ParserLog?.EndOperation();
        }

        /// <summary>
        /// The store is tied to one document's signatures, so merging it into another document is
        /// refused.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData prms)
        {
            throw new InvalidOperationException();
        }

        private protected override void CopyFromForMerge(PdfWrapperBase newbase, MergeDocumentsData prms)
        {
            throw new InvalidOperationException();
        }

        internal void Reset()
        {
        }

        /// <summary>
        /// Creates the named array on first use, so a store with no entries of a kind never has an
        /// empty array for it.
        /// </summary>
        private void AppendToArray(PdfName arrayName, IPdfObject obj)
        {
            if (!m_PdfObject.TryGet(arrayName, out IPdfArray arr, true))
            {
                arr = new PdfArray();
                m_PdfObject.Set(arrayName, arr);
            }

            arr.Add(obj);
        }

        /// <summary>
        /// Builds the VRI, per-signature and per-kind levels lazily; each level is only created
        /// when missing, so repeated calls keep adding to the same array.
        /// </summary>
        private void AppendToVRI(PdfName category, PdfName catArrayName, IPdfObject obj)
        {
            if (!m_PdfObject.TryGet(PdfName.Std.VRI, out IPdfDict vri, true))
            {
                vri = new PdfDict();
                m_PdfObject.Set(PdfName.Std.VRI, vri);
            }

            if (!vri.TryGet(category, out IPdfDict cat, true))
            {
                cat = new PdfDict();
                vri.Set(category, cat);
            }

            if (!cat.TryGet(catArrayName, out IPdfArray arr, true))
            {
                arr = new PdfArray();
                cat.Set(catArrayName, arr);
            }

            arr.Add(obj);
        }

        /// <summary>
        /// Matching is by byte-for-byte content, not by object identity; entries that are not
        /// streams are skipped. Returns null on no match or an empty array.
        /// </summary>
        private PdfStreamObjectBase FindStream(IPdfArray streams, byte[] stream)
        {
            int count = streams.Count();

            for (int i = 0; i < count; i++)
            {
                if (streams.TryGet(i, out PdfStreamObjectBase s, false))
                {
                    byte[] ss = s.GetDataBytes();
                    if (BitFlags.AreEqual(ss, stream))
                    {
                        return s;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true only when the data is already listed under this signature's VRI entry. When
        /// false, obj still holds any matching stream from the shared top-level array (or null), so
        /// callers can reuse it instead of storing the same bytes twice.
        /// </summary>
        private bool TryGetSigData(
            PdfName category, PdfName catArrayName, PdfName sigName, byte[] data, out IPdfObject obj)
        {
            obj = null;

            if (!m_PdfObject.TryGet(catArrayName, out IPdfArray arr, true))
            {
                return false;
            }

            // This lookup runs before the VRI checks so obj is set even on the false returns
            // below.
            obj = FindStream(arr, data);

            if (!m_PdfObject.TryGet(PdfName.Std.VRI, out IPdfDict vri, true))
            {
                return false;
            }

            if (!vri.TryGet(category, out IPdfDict cat, true))
            {
                return false;
            }

            if (!cat.TryGet(sigName, out arr, true))
            {
                return false;
            }

            return FindStream(arr, data) != null;
        }

        /// <summary>
        /// Adds a CRL once: skipped if already tied to this signature, reused if another signature
        /// already stored the same bytes, otherwise stored as a new stream and then linked.
        /// </summary>
        private void AddVRIEntry(PdfName sigName, byte[] crl)
        {
            if (TryGetSigData(sigName, PdfName.Std.CRLs, PdfName.Std.CRL, crl, out IPdfObject obj))
            {
                return;
            }

            if (obj == null)
            {
                obj = new RawStreamObject(new PdfDict(), crl);
                AppendToArray(PdfName.Std.CRLs, obj);
            }

            AppendToVRI(sigName, PdfName.Std.CRL, obj);
        }

        private void AddVRIEntryOCSP(PdfName sigName, byte[] ocsp)
        {
            if (TryGetSigData(sigName, PdfName.Std.OCSPs, PdfName.Std.OCSP, ocsp, out IPdfObject obj))
            {
                return;
            }

            if (obj == null)
            {
                obj = new RawStreamObject(new PdfDict(), ocsp);
                AppendToArray(PdfName.Std.OCSPs, obj);
            }

            AppendToVRI(sigName, PdfName.Std.OCSP, obj);
        }

        private void AddVRIEntryCert(PdfName sigName, byte[] cert)
        {
            if (TryGetSigData(sigName, PdfName.Std.Certs, PdfName.Std.Cert, cert, out IPdfObject obj))
            {
                return;
            }

            if (obj == null)
            {
                obj = new RawStreamObject(new PdfDict(), cert);
                AppendToArray(PdfName.Std.Certs, obj);
            }

            AppendToVRI(sigName, PdfName.Std.Cert, obj);
        }

        /// <summary>
        /// The VRI key is the uppercase-free hex form of the SHA-1 of the signature contents: 20
        /// digest bytes give a 40-character name. Throws if the signature has no value yet.
        /// </summary>
        private PdfName GetSigName(Signature sig)
        {
            if (sig.Contents == null)
            {
                throw new Exception("Signature has no value.");
            }

            byte[] signData = sig.Contents.ToArray();

            // For RFC 3161 timestamps the contents are re-read as one ASN.1 object and re-encoded,
            // so trailing padding after the token is left out of the hash.
            if (sig.SubFilter == "ETSI.RFC3161")
            {
                var asn = new Asn1InputStream(new MemoryStream(signData));
                var dos = asn.ReadObject();
                signData = dos.GetEncoded();
            }

            IDigest digest = DigestUtilities.GetDigest("SHA1");
            byte[] data = SecurityUtils.ComputeDigest(digest, signData);

            byte[] c = new byte[data.Length * 2];
            int k = 0;

            // Each byte becomes two hex digits, high nibble first; for example 0x3A yields '3'
            // then 'A'.
            for (int i = 0; i < data.Length; ++i)
            {
                byte b = data[i];

                c[k++] = BitFlags.HexDigits[(b >> 4) & 0xf];
                c[k++] = BitFlags.HexDigits[b & 0xf];
            }

            return new PdfName(c);
        }

        /// <summary>
        /// Wraps a basic OCSP response in a full OCSP response with status 0 (successful) and the
        /// basic-response type, which is the form stored in the DSS.
        /// </summary>
        private static byte[] WrapOCSP(byte[] ocsp)
        {
            var octs = new DerOctetString(ocsp);
            var status = new OcspResponseStatus(0);
            var responseBytes = new ResponseBytes(OcspObjectIdentifiers.PkixOcspBasic, octs);
            var resp = new OcspResponse(status, responseBytes);

            // special class to build CMS-OCSP, with no sig:
            var ocspResponse = new OcspResp(resp);

            return ocspResponse.GetEncoded();
        }

        /// <summary>
        /// Drops every entry, including the shared arrays and the whole VRI dictionary, for all
        /// signatures.
        /// </summary>
        internal void ClearVerificationData()
        {
            m_PdfObject.Clear();
        }

        /// <summary>
        /// Adds Validation Related Information (VRI) as defined in PDF 32000-2:2020, Ch. 12.8.4, Table 265,
        /// <br/> - information is DER-encoded Cert Revocation List (CRL).
        /// </summary>
        /// <param name="signature">Signature to which the CRL is related.</param>
        /// <param name="crl">DER-encoded CRL containing Cert Revocation Information.</param>
        public void AddVerificationCRL(Signature signature, byte[] crl)
        {
            PdfName sigName = GetSigName(signature);

            AddVRIEntry(sigName, crl);
        }

        /// <summary>
        /// Downloads and adds Validation Related Information (VRI) as defined in PDF 32000-2:2020, Ch. 12.8.4, Table 265,
        /// <br/> - information is DER-encoded Cert Revocation List (CRL) specified by the crlUri and related to specified signature.
        /// </summary>
        /// <param name="signature">Signature to which the CRL is related.</param>
        /// <param name="crlUri">CRL URI that refers to downloadable Cert Revocation List.</param>
        /// <returns>DER-encoded CRL or null if failed to download.</returns>
        public byte[] AddVerificationCRL(Signature signature, string crlUri)
        {
            PdfName sigName = GetSigName(signature);

            // Throws UriFormatException on a malformed URI; a null download result leaves the
            // store unchanged.
            byte[] crl = SecurityUtils.GetCRL(new Uri(crlUri));
            if (crl != null)
            {
                AddVRIEntry(sigName, crl);
            }

            return crl;
        }
        
        /// <summary>
        /// Downloads and adds Validation Related Information (VRI) as defined in PDF 32000-2:2020, Ch. 12.8.4, Table 265,
        /// <br/> - information is DER-encoded Cert Revocation List (CRL) specified in cert's CDP URIs (if any) and related to specified signature.
        /// </summary>
        /// <param name="signature">Signature to which the CRL is related.</param>
        /// <param name="cert">A certificate.</param>
        /// <returns>DER-encoded CRL or null if cannot be downloaded.</returns>
        public byte[] AddVerificationCRL(Signature signature, X509Certificate2 cert)
        {
            PdfName sigName = GetSigName(signature);

            string crlUri = SecurityUtils.GetCRLURL(cert);
            // A certificate without a CRL distribution point adds nothing and returns null before
            // any download.
            if (string.IsNullOrEmpty(crlUri))
            {
                return null;
            }
            
            byte[] crl = SecurityUtils.GetCRL(new Uri(crlUri));
            if (crl != null)
            {
                AddVRIEntry(sigName, crl);
            }

            return crl;
        }

        /// <summary>
        /// Adds Validation Related Information (VRI) as defined in PDF 32000-2:2020, Ch. 12.8.4, Table 265,
        /// <br/> - information is either DER-encoded Basic OCSP response, pre-encoding wrapping and CMS wrapping will be performed automagically,
        /// OR (see below) a DER-encoded OCSP response, which already has OCSP signing and CMS wrapping (e.g. received from server as a response to an OCSP request made by this very picky PDF reader).
        /// </summary>
        /// <param name="signature">Signature to which the OCSP is related.</param>
        /// <param name="ocsp">DER-encoded Basic OCSP response or a full OCSP response, while the former case is more likely.</param>
        /// <remarks>Acrobat actually verifies OCSP signature when opening a non-encrypted PDF document, and if certificates are valid, it doesn't ask for password, even if the document is encrypted.</remarks>
        public void AddVerificationOCSP(Signature signature, byte[] ocsp)
        {
            PdfName sigName = GetSigName(signature);

            // A basic OCSP response is wrapped; a full OCSP response is stored as given.
            AddVRIEntryOCSP(sigName, IsFullOCSP(ocsp) ? ocsp : WrapOCSP(ocsp));
        }

        /// <summary>
        /// A full OCSP response starts with an enumerated status, a basic one with a sequence.
        /// </summary>
        private static bool IsFullOCSP(byte[] ocsp)
        {
            try
            {
                var seq = Asn1Sequence.GetInstance(Asn1Object.FromByteArray(ocsp));
                return seq.Count > 0 && seq[0] is DerEnumerated;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads and adds Validation Related Information (VRI) as defined in PDF 32000-2:2020, Ch. 12.8.4, Table 265,
        /// <br/> - information is DER-encoded OCSP response that specifies revocation status of signing or similar kind of certificate and is related to specified signature.
        /// </summary>
        /// <param name="signature">Signature to which the OCSP is related.</param>
        /// <param name="certificate">Certificate for which (or whose issuer certificate) OCSP response must be downloaded.</param>
        /// <param name="parentCertificate">Issuer certificate of <paramref name="certificate"/>.</param>
        /// <param name="url">A specific OCSP responder's URL that can be used to download the response. If null, the URL will be determined from the cert's AIA field.</param>
        /// <returns>DER-encoded OCSP response or null if cannot be downloaded.</returns>
        /// <remarks>Acrobat actually verifies OCSP signature when opening a non-encrypted PDF document, and if certificates are valid, it doesn't ask for password, even if the document is encrypted.</remarks>
        public byte[] AddVerificationOCSP(
            Signature signature, X509Certificate2 certificate, X509Certificate2 parentCertificate, string url)
        {
            PdfName sigName = GetSigName(signature);

            byte[] ocsp = SecurityUtils.GetOCSP(certificate, parentCertificate, url);
            if (ocsp != null)
            {
                AddVRIEntryOCSP(sigName, WrapOCSP(ocsp));
            }

            return ocsp;
        }

        /// <summary>
        /// Adds Validation Related Information (VRI) as defined in PDF 32000-2:2020, Ch. 12.8.4, Table 265,
        /// <br/> - information is DER-encoded X509 Cert (usually signing and of the same chain as the signing cert).
        /// </summary>
        /// <param name="signature">Signature (presumably signed with the <paramref name="cert"/>) to which the certificate is related.</param>
        /// <param name="cert">DER-encoded X509 Cert.</param>
        public void AddVerificationCert(Signature signature, byte[] cert)
        {
            PdfName sigName = GetSigName(signature);

            AddVRIEntryCert(sigName, cert);
        }

        /// <summary>
        /// Adds Validation Related Information (VRI) as defined in PDF 32000-2:2020, Ch. 12.8.4, Table 265,
        /// <br/> - information is DER-encoded X509 Cert (usually signing and of the same chain as the signing cert).
        /// </summary>
        /// <param name="signature">Signature (presumably signed with the <paramref name="cert"/>) to which the certificate is related.</param>
        /// <param name="cert">Certificate to be stored in a DSS.</param>
        /// <returns>Certificate's DER-encoded bytes.</returns>
        public byte[] AddVerificationCert(Signature signature, X509Certificate2 cert)
        {
            PdfName sigName = GetSigName(signature);

            // Converted to a BouncyCastle certificate only to get its DER encoding, which is what
            // gets stored and compared.
            var bcCert = DotNetUtilities.FromX509Certificate(cert);
            var encoded = bcCert.GetEncoded();
            
            AddVRIEntryCert(sigName, encoded);
            
            return encoded;
        }
        
        public class VerificationParams
        {
            private bool _includeCerts = true;
            
            /// <summary>
            /// Defaults: OCSP first with CRL only as a fallback, the whole chain, and certificates
            /// included.
            /// </summary>
            private VerificationInfoType _infoType = VerificationInfoType.OCSP_OPTIONAL_CRL;

            private CertificatesSet _certificatesSet = CertificatesSet.WholeSigningChain;

            private IList<X509Certificate2> _certificates;

            public CertificatesSet CertificatesSet
            {
                get => _certificatesSet;
                set => _certificatesSet = value;
            }

            public VerificationInfoType InfoType
            {
                get => _infoType;
                set => _infoType = value;
            }

            public bool IncludeCerts
            {
                get => _includeCerts;
                set => _includeCerts = value;
            }
            
            /// <summary>
            /// Optional. Additional Certificates that may be needed to construct a full certificate chain.
            /// </summary>
            public IList<X509Certificate2> Certificates
            {
                get => _certificates;
                set => _certificates = value;
            }

            /// <summary>
            /// Default Verification Params.
            /// </summary>
            internal static readonly VerificationParams Default = new VerificationParams();

            /// <summary>
            /// Creates new default Verification Params.
            /// </summary>
            public VerificationParams()
            {
            }
        }

        public enum CertificatesSet
        {
            SigningCertificateOnly = 0,
            WholeSigningChain = 1,
        }

        public enum VerificationInfoType
        {
            OCSP = 0,
            CRL = 1,
            OCSP_AND_CRL = 2,
            OCSP_OPTIONAL_CRL = 3,
        }

        /// <summary>
        /// Adds Validation Related Information (VRI) to the Document Security Store (*new in PDF 2.0*)
        /// for the digitally signed document's main signature together with a chain of CA's.
        /// <br/><b>IMPORTANT</b>: this creates VRI for the only last created signature, which usually is the document's main
        /// signature, not any timestamps or other signatures that may be attached to the document and hidden in wrappers.
        /// If other signature's VRI is desired, use lower-level API.
        /// </summary>
        /// <param name="signature">Main signature of the document.</param>
        /// <param name="prms">Parameters for creation of a new DSS.</param>
        /// <returns>True if any verification information was added, otherwise false.</returns>
        public bool AddVerification(Signature signature, VerificationParams prms = null)
        {
            var sigName = GetSigName(signature);

            // A null parser means the signature cannot be parsed, and nothing is added.
            var parser = (SignatureParser)signature.CreateParser();
            if (parser == null)
            {
                return false;
            }

            if (prms == null)
            {
                prms = VerificationParams.Default;
            }
            
            var certs = new List<X509Certificate>();
            
            // add given certs to signing certs
            certs.AddRange(parser.signingCerts);

            // add certs specified in params
            if (prms.Certificates != null)
            {
                // Extra certificates are added only if not already present, so duplicates do not
                // enter the chain search.
                foreach (var c in prms.Certificates)
                {
                    var bcc = DotNetUtilities.FromX509Certificate(c);

                    var found = certs.FirstOrDefault((bc1) => bc1.Equals(bcc));
                    if (found == null)
                    {
                        // not found
                        certs.Add(bcc);
                    }
                }
            }

            bool res = false;

            // process signing and intermediate certs
            var issuer = parser.issuerCert;
            // Walks up the chain from the issuer certificate parser.issuerCert; the loop ends when
            // FindIssuer finds no issuer among the collected certificates.
            while (issuer != null)
            {
                X509Certificate issuerOfIssuer = SecurityUtils.FindIssuer(issuer, certs);
                
                byte[] ocsp = null;
                
                if (prms.InfoType == VerificationInfoType.OCSP 
                    || prms.InfoType == VerificationInfoType.OCSP_AND_CRL
                    || prms.InfoType == VerificationInfoType.OCSP_OPTIONAL_CRL)
                {
                    // issuerOfIssuer may be null here, for example at the top of the chain.
                    ocsp = SecurityUtils.GetOcspResponseBytes(issuer, issuerOfIssuer, null);
                    if (ocsp != null)
                    {
                        AddVRIEntryOCSP(sigName, WrapOCSP(ocsp));
                    }
                }

                byte[] crl = null;
                
                // With OCSP_OPTIONAL_CRL a CRL is fetched only when no OCSP response was obtained
                // for this certificate.
                if (prms.InfoType == VerificationInfoType.CRL 
                    || prms.InfoType == VerificationInfoType.OCSP_AND_CRL
                    || (prms.InfoType == VerificationInfoType.OCSP_OPTIONAL_CRL && ocsp == null))
                {
                    string crlUri = SecurityUtils.ExtractCrlUrl(issuer);
                    if (!string.IsNullOrEmpty(crlUri))
                    {
                        crl = SecurityUtils.GetCRL(new Uri(crlUri));
                        if (crl != null)
                        {
                            AddVRIEntry(sigName, crl);
                        }
                    }
                }

                // A certificate is stored only when some revocation data was found for it, and res
                // reports whether any step added data.
                if (ocsp != null || crl != null)
                {
                    if (prms.IncludeCerts)
                    {
                        var encoded = issuer.GetEncoded();
                        AddVRIEntryCert(sigName, encoded);
                    }

                    res = true;
                }
                
                // proceed with issuer of issuer
                issuer = issuerOfIssuer;

                // Checked after moving up, so SigningCertificateOnly handles just the first issuer
                // certificate.
                if (prms.CertificatesSet == CertificatesSet.SigningCertificateOnly)
                {
                    break;
                }
            }

            return res;
        }
    }
}
