/*
 * Supports PDF signing with timestamp, OCSP, CRL and certificate-chain helpers built on
 * BouncyCastle and System.Net. For timestamps, GetTimeStampToken or GetTimeStampTokenFromStream
 * hashes the data, then getAttributeHash builds an RFC 3161 request, getOCSP posts it, and the
 * encoded token is returned. For OCSP, GetOCSP goes through GetOcspResponseBytes, getBasicOcspResp
 * and getOcspResp: they find the responder URL in the Authority Information Access extension, post
 * a request that carries a nonce, and keep the response only when it holds exactly one Good
 * status. CRL URLs come from the distribution-points extension, and GetCertificateChain orders the
 * certificates of a PKCS#12 blob into a chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.OpenType;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ocsp;
using Org.BouncyCastle.Asn1.Oiw;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using OID = GrapeCity.Documents.Pdf.Security.OID;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using X509Extension = Org.BouncyCastle.Asn1.X509.X509Extension;
using Sha1Digest = Org.BouncyCastle.Crypto.Digests.Sha1Digest;
using GrapeCity.Documents.Pdf;
using Org.BouncyCastle.Tsp;

namespace GrapeCity.Documents.Pdf.Security
{
    /// <summary>
    /// Holds no mutable state: every member is static and both dictionaries are only read, so the
    /// methods can be called in any order.
    /// </summary>
    internal static class SecurityUtils
    {
        /// <summary>
        /// Maps signature and key algorithm OID strings to the public-key family name, read by
        /// GetKeyAlgorithmName. Combined signature OIDs also appear in ALG_NAMES, so one OID can
        /// give both the key part and the hash part of an algorithm name.
        /// </summary>
        private static readonly IDictionary<string, string> ALG_ENCODINGS = new Dictionary<string, string>
        {
            ["1.2.840.113549.1.1.1"] = "RSA",
            ["1.2.840.10040.4.1"] = "DSA",
            ["1.2.840.113549.1.1.2"] = "RSA",
            ["1.2.840.113549.1.1.4"] = "RSA",
            ["1.2.840.113549.1.1.5"] = "RSA",
            ["1.2.840.113549.1.1.14"] = "RSA",
            ["1.2.840.113549.1.1.11"] = "RSA",
            ["1.2.840.113549.1.1.12"] = "RSA",
            ["1.2.840.113549.1.1.13"] = "RSA",
            ["1.2.840.10040.4.3"] = "DSA",
            ["2.16.840.1.101.3.4.3.1"] = "DSA",
            ["2.16.840.1.101.3.4.3.2"] = "DSA",
            ["1.3.14.3.2.29"] = "RSA",
            ["1.3.36.3.3.1.2"] = "RSA",
            ["1.3.36.3.3.1.3"] = "RSA",
            ["1.3.36.3.3.1.4"] = "RSA",
            ["1.2.643.2.2.19"] = "ECGOST3410",
            ["1.2.840.10045.2.1"] = "ECDSA",
            ["1.2.840.10045.4.1"] = "ECDSA",
            ["1.2.840.10045.4.3"] = "ECDSA",
            ["1.2.840.10045.4.3.2"] = "ECDSA",
            ["1.2.840.10045.4.3.3"] = "ECDSA",
            ["1.2.840.10045.4.3.4"] = "ECDSA",
        };

        /// <summary>
        /// Maps digest OIDs and combined signature OIDs to the digest name, read by
        /// GetHashAlgorithmName; for example "1.2.840.113549.1.1.11" gives SHA256 here and RSA in
        /// ALG_ENCODINGS.
        /// </summary>
        private static readonly IDictionary<string, string> ALG_NAMES = new Dictionary<string, string>
        {
            ["1.2.840.113549.2.5"] = "MD5",
            ["1.2.840.113549.2.2"] = "MD2",
            ["1.3.14.3.2.26"] = "SHA1",
            ["2.16.840.1.101.3.4.2.4"] = "SHA224",
            ["2.16.840.1.101.3.4.2.1"] = "SHA256",
            ["2.16.840.1.101.3.4.2.2"] = "SHA384",
            ["2.16.840.1.101.3.4.2.3"] = "SHA512",
            ["1.3.36.3.2.2"] = "RIPEMD128",
            ["1.3.36.3.2.1"] = "RIPEMD160",
            ["1.3.36.3.2.3"] = "RIPEMD256",
            ["1.2.840.113549.1.1.4"] = "MD5",
            ["1.2.840.113549.1.1.2"] = "MD2",
            ["1.2.840.113549.1.1.5"] = "SHA1",
            ["1.2.840.113549.1.1.14"] = "SHA224",
            ["1.2.840.113549.1.1.11"] = "SHA256",
            ["1.2.840.113549.1.1.12"] = "SHA384",
            ["1.2.840.113549.1.1.13"] = "SHA512",
            ["1.2.840.10040.4.3"] = "SHA1",
            ["2.16.840.1.101.3.4.3.1"] = "SHA224",
            ["2.16.840.1.101.3.4.3.2"] = "SHA256",
            ["2.16.840.1.101.3.4.3.3"] = "SHA384",
            ["2.16.840.1.101.3.4.3.4"] = "SHA512",
            ["1.3.36.3.3.1.3"] = "RIPEMD128",
            ["1.3.36.3.3.1.2"] = "RIPEMD160",
            ["1.3.36.3.3.1.4"] = "RIPEMD256",
            ["1.2.643.2.2.9"] = "GOST3411",
    };

        /// <summary>
        /// Returns the DER encoding of the extension's OCTET STRING wrapper, not the inner value,
        /// which is why getExtensionObject parses twice; a certificate without the extension gives
        /// null through the ?. operator.
        /// </summary>
        private static byte[] getExtensionValue(X509Certificate certificate, string oid)
        {
            var extValue = certificate.GetExtensionValue(new DerObjectIdentifier(oid));
            return extValue?.GetDerEncoded();
        }

        private static Asn1Object getExtensionObject(X509Certificate certificate, string oid)
        {
            var bytes = getExtensionValue(certificate, oid);
            if (bytes == null)
                return null;

            // First read yields the OCTET STRING wrapper; its octets are then parsed again to get
            // the extension's real structure, such as the AIA sequence or CRLDistributionPoints.
            // The cast throws InvalidCastException if the outer object is not an octet string.
            using (var input = new Asn1InputStream(new MemoryStream(bytes)))
            {
                var derObj = input.ReadObject();
                var derOctet = (Asn1OctetString)derObj;
                using (var t = new Asn1InputStream(new MemoryStream(derOctet.GetOctets())))
                {
                    return t.ReadObject();
                }
            }
        }

        /// <summary>
        /// Posts an RFC 3161 timestamp query, already DER-encoded, to timestamp.ServerUrl and
        /// returns the raw response body. Only a failure to create the request is wrapped in
        /// PdfException; errors from GetRequestStream or GetResponse propagate as they are. Returns
        /// null when there is no response stream.
        /// </summary>
        private static byte[] getOCSP(TimeStamp timestamp, byte[] message)
        {
            HttpWebRequest conn;
            try
            {
                conn = (HttpWebRequest)WebRequest.Create(timestamp.ServerUrl);
            }
            catch (Exception ex)
            {
                throw new PdfException(string.Format(Strings.SignatureFailedToGetTsaResponse, timestamp.ServerUrl), ex);
            }
            conn.ContentLength = message.Length;
            conn.ContentType = "application/timestamp-query";
            conn.Method = "POST";

            // Basic authentication is sent only when a user name is set; a null password
            // concatenates as empty, giving "user:" before base64 encoding.
            if (!string.IsNullOrEmpty(timestamp.UserName))
            {
                string authInfo = timestamp.UserName + ":" + timestamp.Password;
                authInfo = Convert.ToBase64String(Encoding.UTF8.GetBytes(authInfo));
                conn.Headers["Authorization"] = "Basic " + authInfo;
            }
            using (var outp = conn.GetRequestStream())
            {
                outp.Write(message, 0, message.Length);
            }
            // HttpWebRequest throws WebException here for error HTTP statuses, so the code below
            // runs only for a successful response.
            var resp = (HttpWebResponse)conn.GetResponse();
            using var inp = resp.GetResponseStream();
            if (inp == null)
            {
                return null;
            }

            using var baos = new MemoryStream();
            BitFlags.CopyStream(inp, baos, false);
            var contenttEncoding = resp.Headers[HttpResponseHeader.ContentEncoding];
            var set = baos.ToArray();
            // When the Content-Encoding header equals "base64" (case-insensitive), the body is
            // read as ASCII base64 text and decoded. A missing header compares unequal, so the raw
            // bytes are returned.
            if (string.Compare(contenttEncoding, "base64", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                set = Convert.FromBase64String(Encoding.ASCII.GetString(set));
            }
            return set;
        }

        /// <summary>
        /// Expects an implicitly tagged object, as the accessLocation GeneralName is, and decodes
        /// its content octets as ASCII; GetOcspUrl uses it to read the responder URI. A non-tagged
        /// input makes the cast throw.
        /// </summary>
        private static string getRFC3161TimeAuthorityUrl(Asn1Object obj)
        {
            var aObj = (Asn1TaggedObject)obj;
            var hold = Asn1OctetString.GetInstance(aObj, false).GetOctets();
            return Encoding.ASCII.GetString(hold);
        }

        /// <summary>
        /// Linear search for the first candidate whose subject DN equals the certificate's issuer
        /// DN, that is not the certificate itself, and whose public key verifies the certificate's
        /// signature. A failed Verify just moves on to the next candidate; null means no candidate
        /// passed all three checks.
        /// </summary>
        internal static X509Certificate FindIssuer(X509Certificate certificate,
            IList<X509Certificate> certs)
        {
            for (int i = 0; i < certs.Count; ++i)
            {
                var testCert = certs[i];
                if (certificate.IssuerDN.Equals(testCert.SubjectDN) && !certificate.Equals(testCert))
                {
                    try
                    {
                        certificate.Verify(testCert.GetPublicKey());
                        return testCert;
                    }
                    catch (Exception e)
                    {
                        // eat this exc.
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Parses a TBSCertificate-shaped sequence and returns its issuer Name. A leading tagged
        /// element is the explicit [0] version, which shifts every field by one: in v3, [0]
        /// version, serial, signature algorithm and issuer put the issuer at index 3; without the
        /// version it is at index 2.
        /// </summary>
        internal static Asn1Object GetIssuerField(byte[] enc)
        {
            using (var ais = new Asn1InputStream(new MemoryStream(enc)))
            {
                var seq = (Asn1Sequence)ais.ReadObject();
                var ext = seq[2];
                if (seq[0] is Asn1TaggedObject)
                    ext = seq[3];
                return (Asn1Object)ext;
            }
        }

        /// <summary>
        /// Walks the AIA sequence of AccessDescription pairs (accessMethod OID, accessLocation) and
        /// returns the location of the first pair whose method equals OID.PKCS7.OCSP.ID. Returns
        /// null when the extension is absent, no pair matches, or parsing throws IOException;
        /// failed casts are not caught and propagate.
        /// </summary>
        internal static string GetOcspUrl(X509Certificate certificate)
        {
            try
            {
                Asn1Object obj = getExtensionObject(certificate, X509Extensions.AuthorityInfoAccess.Id);
                if (obj == null)
                    return null;

                var aia = (Asn1Sequence)obj;
                for (int i = 0; i < aia.Count; ++i)
                {
                    var ad = (Asn1Sequence)aia[i];
                    if (ad.Count == 2)
                    {
                        if (ad[0] is DerObjectIdentifier oid && OID.PKCS7.OCSP.ID.Equals(oid.Id))
                        {
                            Asn1Object url = (Asn1Object)ad[1];
                            string s = getRFC3161TimeAuthorityUrl(url);
                            if (s == null)
                                return "";
                            return s;
                        }
                    }
                }
            }
            catch (IOException ioe)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// The caller owns the returned stream and must dispose it, as getOcspResp does with using.
        /// Any status that gets past GetResponse but is not 200 OK raises PdfSecurityException.
        /// </summary>
        internal static Stream PostOcspRequest(byte[] req, Uri url)
        {
            HttpWebRequest con = (HttpWebRequest)WebRequest.Create(url);
            con.ContentLength = req.Length;
            con.ContentType = "application/ocsp-request";
            con.Accept = "application/ocsp-response";
            con.Method = "POST";
            var outp = con.GetRequestStream();
            outp.Write(req, 0, req.Length);
            outp.Dispose();
            var response = (HttpWebResponse)con.GetResponse();
            if (response.StatusCode != HttpStatusCode.OK)
                throw new PdfSecurityException(Strings.SignatureInvalidHttpResponse, response.StatusCode);
            return response.GetResponseStream();
        }

        /// <summary>
        /// Converts the .NET certificate to a BouncyCastle one so the shared AIA parsing can run on
        /// it.
        /// </summary>
        public static string GetOCSPURL(X509Certificate2 certificate)
        {
            var caCert = DotNetUtilities.FromX509Certificate(certificate);
            return GetOcspUrl(caCert);
        }

        /// <summary>
        /// Builds a request with one entry and a non-critical nonce extension. The value from
        /// DocumentUtilities.CreateUniqueHash is DER-encoded as an OCTET STRING, and that encoding
        /// is wrapped in a second OCTET STRING, which becomes the extension value.
        /// </summary>
        private static OcspReq getOcspReq(CertificateID id)
        {
            OcspReqGenerator gen = new OcspReqGenerator();
            gen.AddRequest(id);
            var requestExtensions = new Dictionary<DerObjectIdentifier, X509Extension>();
            var nonce = new X509Extension(false, new DerOctetString(new DerOctetString(DocumentUtilities.CreateUniqueHash()).GetEncoded()));
            requestExtensions[OcspObjectIdentifiers.PkixOcspNonce] = nonce;
            gen.SetRequestExtensions(new X509Extensions(requestExtensions));
            return gen.Generate();
        }

        private static OcspReq buildOCSPReq(X509Certificate cert, BigInteger bi)
        {
            // The CertificateID hashes the given certificate's name and key with SHA-1 (NULL
            // parameters) and pairs them with serial bi. The cert argument is therefore the
            // issuer, which is why getOcspResp passes issuerCert together with the subject's
            // serial number.
            CertificateID cid = new CertificateID(
                new AlgorithmIdentifier(new
                        DerObjectIdentifier(OiwObjectIdentifiers.IdSha1.Id),
                    DerNull.Instance),
                cert, bi);
            var ocspReq = getOcspReq(cid);
            return ocspReq;
        }

        /// <summary>
        /// An explicit url takes precedence over the AIA lookup. Without both certificates or any
        /// URL it returns null and makes no network call; a malformed URL string makes the Uri
        /// constructor throw.
        /// </summary>
        private static OcspResp getOcspResp(X509Certificate certificate, X509Certificate issuerCert, string url)
        {
            if (certificate == null || issuerCert == null)
                return null;
            if (url == null)
            {
                url = GetOcspUrl(certificate);
            }

            if (url == null)
                return null;
            OcspReq ocspReq = buildOCSPReq(issuerCert, certificate.SerialNumber);
            var reqEncoded = ocspReq.GetEncoded();
            var urlt = new Uri(url);
            using (var inp = SecurityUtils.PostOcspRequest(reqEncoded, urlt))
            {
                var ocspResponse = BitFlags.ReadToEnd(inp);
                return new OcspResp(ocspResponse);
            }
        }

        /// <summary>
        /// Treats every failure, including network errors, a non-Successful status and a failed
        /// cast to BasicOcspResp, as "no response" and returns null.
        /// </summary>
        private static BasicOcspResp getBasicOcspResp(X509Certificate certificate, X509Certificate issuerCert, string url)
        {
            try
            {
                var ocspResp = getOcspResp(certificate, issuerCert, url);
                if (ocspResp == null)
                    return null;
                if (ocspResp.Status != OcspRespStatus.Successful)
                    return null;
                var brespObject = (BasicOcspResp)ocspResp.GetResponseObject();
                return brespObject;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// true selects signing mode, so parameters must hold a private key; this must be called
        /// before UpdateSigner or UpdateSignerRange.
        /// </summary>
        internal static void InitSignerForSigning(ISigner signature, ICipherParameters parameters)
        {
            signature.Init(true, parameters);
        }

        internal static void UpdateSigner(ISigner signature, byte[] bytes)
        {
            signature.BlockUpdate(bytes, 0, bytes.Length);
        }

        internal static void UpdateSignerRange(ISigner signature, byte[] bytes, int offset, int length)
        {
            signature.BlockUpdate(bytes, offset, length);
        }
        internal static void UpdateDigest(IDigest digest, byte[] bytes)
        {
            UpdateDigestRange(digest, bytes, 0, bytes.Length);
        }

        internal static void UpdateDigestRange(IDigest digest, byte[] bytes, int offset, int length)
        {
            digest.BlockUpdate(bytes, offset, length);
        }
        
        /// <summary>
        /// The buffer is sized from the digest's own output length. DoFinal also resets the digest,
        /// so the same IDigest can be reused for new data.
        /// </summary>
        internal static byte[] FinishDigest(IDigest digest)
        {
            var dig = new byte[digest.GetDigestSize()];
            digest.DoFinal(dig, 0);
            return dig;
        }
        
        internal static byte[] ComputeDigest(IDigest digest, byte[] bytes)
        {
            UpdateDigest(digest, bytes);
            return FinishDigest(digest);
        }
        /// <summary>
        /// Reads 8 KB chunks from the stream's current position until Read returns 0. The stream is
        /// not rewound afterwards, so it is left at its end.
        /// </summary>
        internal static byte[] ComputeDigestFromStream(IDigest digest, Stream stream)
        {
            var bytes = new byte[8192];
            int n;
            while ((n = stream.Read(bytes, 0, bytes.Length)) > 0)
            {
                UpdateDigestRange(digest, bytes, 0, n);
            }
            return FinishDigest(digest);
        }

        internal static void InitSignerForVerifying(ISigner signature, AsymmetricKeyParameter publicKey)
        {
            signature.Init(false, publicKey);
        }

        /// <summary>
        /// Gets the message digest instance.
        /// </summary>
        /// <param name="hashAlgorithm">Hash algorithm OID.</param>
        internal static IDigest CreateDigest(OID hashAlgorithm)
        {
            // Each supported hash OID maps to a new BouncyCastle digest; any other value reaches
            // the throw at the end.
            if (hashAlgorithm == OID.HashAlgorithms.MD2)
                return new MD2Digest();
            if (hashAlgorithm == OID.HashAlgorithms.MD5)
                return new MD5Digest();
            if (hashAlgorithm == OID.HashAlgorithms.SHA1)
                return new Sha1Digest();
            if (hashAlgorithm == OID.HashAlgorithms.SHA224)
                return new Sha224Digest();
            if (hashAlgorithm == OID.HashAlgorithms.SHA256)
                return new Sha256Digest();
            if (hashAlgorithm == OID.HashAlgorithms.SHA384)
                return new Sha384Digest();
            if (hashAlgorithm == OID.HashAlgorithms.SHA512)
                return new Sha512Digest();
            if (hashAlgorithm == OID.HashAlgorithms.RIPEMD128)
                return new RipeMD128Digest();
            if (hashAlgorithm == OID.HashAlgorithms.RIPEMD160)
                return new RipeMD160Digest();
            if (hashAlgorithm == OID.HashAlgorithms.RIPEMD256)
                return new RipeMD256Digest();
            if (hashAlgorithm == OID.HashAlgorithms.GOST3411)
                return new Gost3411Digest();

            throw new PdfSecurityException(string.Format(Strings.SecurityUnknownHashAlgorithm, hashAlgorithm));
        }

        /// <summary>
        /// message is already the digest of the data, and hashAlgorithm names the algorithm that
        /// produced it. SetCertReq(true) asks the authority to include its certificate in the
        /// token. Validate throws if the response does not match the request.
        /// </summary>
        private static byte[] getAttributeHash(TimeStamp timeStamp, byte[] message, OID hashAlgorithm)
        {
            var reuestGenerator = new TimeStampRequestGenerator();
            reuestGenerator.SetCertReq(true);
            // The nonce is ObjectStreamLimit when that has a value, otherwise
            // DocumentUtilities.GetUniqueSeed.
            var nonce = BigInteger.ValueOf(EldeRaDocument.ObjectStreamLimit ?? DocumentUtilities.GetUniqueSeed());
            var timeStampRequest = reuestGenerator.Generate(
                new DerObjectIdentifier(hashAlgorithm.ID),
                message, nonce);
            var requestbytes = timeStampRequest.GetEncoded();
            var respbytes = getOCSP(timeStamp, requestbytes);
            var timeStampResponse = new TimeStampResponse(respbytes);
            timeStampResponse.Validate(timeStampRequest);
            var failureInfo = timeStampResponse.GetFailInfo();
            // A missing failure info counts as 0; any set failure bit aborts with the server's
            // status string.
            int value = failureInfo == null ? 0 : failureInfo.IntValue;
            if (value != 0)
            {
                throw new PdfException(string.Format(Strings.SignatureInvalidTsaResponse,
                    timeStamp.ServerUrl, timeStampResponse.GetStatusString()));
            }

            var timeStampToken = timeStampResponse.TimeStampToken;
            // A response can pass the failure check yet carry no token, so this is checked
            // separately.
            if (timeStampToken == null)
            {
                throw new PdfException(string.Format(Strings.SignatureNoTimeTokenInTsaResponse, timeStamp.ServerUrl));
            }
            
            return timeStampToken.GetEncoded();
        }
        
        internal static byte[] GetTimeStampToken(TimeStamp timeStamp, byte[] message)
        {
            byte[] digest;
            OID hashAlgorithm;
            if (timeStamp.HashMethod != null)
            {
                // A caller-supplied HashMethod computes both the digest and its algorithm OID from
                // the byte array; the stream argument is null on this path.
                timeStamp.HashMethod(message, null, out digest, out hashAlgorithm);
            }
            else
            {
                // CreateDigest receives the HashAlgorithm with the default applied, so a null here
                // uses the default algorithm.
                digest = ComputeDigest(CreateDigest(timeStamp.HashAlgorithm ?? TimeStamp.DefaultHashAlgorithm), message);
                hashAlgorithm = timeStamp.HashAlgorithm ?? TimeStamp.DefaultHashAlgorithm;
            }
            // The same OID that produced the digest goes into the request, so the message
            // imprint's algorithm matches the hash bytes.
            return getAttributeHash(timeStamp, digest, hashAlgorithm);
        }

        internal static byte[] GetTimeStampTokenFromStream(TimeStamp timeStamp, Stream stream)
        {
            byte[] digest;
            OID hashAlgorithm;
            if (timeStamp.HashMethod != null)
            {
                // Mirrors GetTimeStampToken: here the message argument is null and the stream
                // carries the data.
                timeStamp.HashMethod(null, stream, out digest, out hashAlgorithm);
            }
            else
            {
                digest = ComputeDigestFromStream(CreateDigest(timeStamp.HashAlgorithm ?? TimeStamp.DefaultHashAlgorithm), stream);
                hashAlgorithm = timeStamp.HashAlgorithm ?? TimeStamp.DefaultHashAlgorithm;
            }
            return getAttributeHash(timeStamp, digest, hashAlgorithm);
        }
        
        /// <summary>
        /// Returns the encoded BasicOcspResp only when it holds exactly one single response and
        /// that response's status is Good. A revoked or unknown status, several responses, no
        /// response or any exception all give null.
        /// </summary>
        internal static byte[] GetOcspResponseBytes(X509Certificate certificate, X509Certificate issuerCert, string url)
        {
            try
            {
                var res = getBasicOcspResp(certificate, issuerCert, url);
                if (res != null)
                {
                    var basicResponses = res.Responses;
                    if (basicResponses.Length == 1)
                    {
                        var one = basicResponses[0];
                        var status = one.GetCertStatus();
                        if (status == CertificateStatus.Good)
                            return res.GetEncoded();
                        return null;
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        internal static string ExtractCrlUrl(X509Certificate certificate)
        {
            Asn1Object obj;
            try
            {
                // An IOException while parsing the extension is treated the same as the extension
                // being absent.
                obj = getExtensionObject(certificate, X509Extensions.CrlDistributionPoints.Id);
            }
            catch (IOException e)
            {
                obj = null;
            }
            if (obj == null)
                return null;

            var dist = CrlDistPoint.GetInstance(obj);
            var distributionPoints = dist.GetDistributionPoints();
            // Skips distribution points named relative to the CRL issuer and returns the first URI
            // GeneralName in the first full-name point that has one; other GeneralName kinds, such
            // as directory names, are ignored.
            foreach (var distributionPoint in distributionPoints)
            {
                var distributionPointName = distributionPoint.DistributionPointName;
                if (distributionPointName.Type != DistributionPointName.FullName)
                    continue;
                var generalNames = (GeneralNames)distributionPointName.Name;
                var names = generalNames.GetNames();
                foreach (var name in names)
                {
                    if (name.TagNo != GeneralName.UniformResourceIdentifier)
                        continue;
                    var uri = DerIA5String.GetInstance((Asn1TaggedObject)name.ToAsn1Object(), false);
                    return uri.GetString();
                }
            }

            return null;
        }

        /// <summary>
        /// Converts the .NET certificate to BouncyCastle form before reading its CRL distribution
        /// points.
        /// </summary>
        public static string GetCRLURL(X509Certificate2 certificate)
        {
            var caCert = DotNetUtilities.FromX509Certificate(certificate);
            return ExtractCrlUrl(caCert);
        }

        /// <summary>
        /// Both certificates are converted to BouncyCastle form; any failure downstream is reported
        /// as null, not as an exception.
        /// </summary>
        public static byte[] GetOCSP(X509Certificate2 certificate, X509Certificate2 parentCertificate, string url)
        {
            var cert = DotNetUtilities.FromX509Certificate(certificate);
            var issuer = DotNetUtilities.FromX509Certificate(parentCertificate);
            return GetOcspResponseBytes(cert, issuer, url);
        }

        public static X509Certificate2[] GetCertificateChain(byte[] rawData, string password,
            X509RevocationMode revocationMode = X509RevocationMode.NoCheck,
            X509VerificationFlags verificationFlags = X509VerificationFlags.AllFlags)
        {
            var certificates = new X509Certificate2Collection();
            // Imports every certificate in the PKCS#12 blob; the result is ordered as a chain only
            // when there is more than one.
            certificates.Import(rawData, password, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
            if (certificates.Count == 0)
            {
                return new X509Certificate2[] { };
            }
            else if (certificates.Count == 1)
            {
                return new X509Certificate2[] { certificates[0] };
            }
            else
            {
                // Reloads the blob as a single X509Certificate2 to get the end certificate that
                // the chain is built from.
                var certificate = new X509Certificate2(rawData, password, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                var chain = new X509Chain(false);
                var chainPolicy = new X509ChainPolicy();
                chainPolicy.ExtraStore.AddRange(certificates);
                // NoCheck skips revocation lookups, and AllFlags makes Build ignore verification
                // errors, so the chain is assembled from the extra store even when it does not
                // lead to a trusted root.
                chainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
                chain.ChainPolicy = chainPolicy;
                var bBuilt = chain.Build(certificate);
                if (bBuilt)
                {
                    // ChainElements run from the end certificate toward the root, so certs[0] is
                    // the certificate passed to Build.
                    var certs = new X509Certificate2[chain.ChainElements.Count];
                    for (var i = 0; i < chain.ChainElements.Count; i++)
                    {
                        certs[i] = chain.ChainElements[i].Certificate;
                    }

                    return certs;
                }
            }

            // Reached only when Build returns false.
            return new X509Certificate2[] { };
        }

        public static X509Certificate2[] GetCertificateChain(string fileName, string password,
            X509RevocationMode revocationMode = X509RevocationMode.NoCheck,
            X509VerificationFlags verificationFlags = X509VerificationFlags.AllFlags)
        {
            // The whole file is read into memory and handled like the byte-array overload.
            byte[] rawData = File.ReadAllBytes(fileName);
            return GetCertificateChain(rawData, password, revocationMode, verificationFlags);
        }

        /// <summary>
        /// Downloads the CRL as raw bytes; a null stream from BitFlags.OpenUri or any exception
        /// gives null.
        /// </summary>
        public static byte[] GetCRL(Uri uri)
        {
            try
            {
                using (var inp = BitFlags.OpenUri(uri))
                {
                    if (inp == null)
                    {
                        return null;
                    }
                    using (var baos = new MemoryStream())
                    {
                        BitFlags.CopyStream(inp, baos, false);
                        return baos.ToArray();
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        internal static string GetKeyAlgorithmName(string encAlg)
        {
            // An unknown OID is returned unchanged, so "1.2.840.113549.1.1.11" gives "RSA" while
            // an unlisted OID string comes back as the same OID string.
            return ALG_ENCODINGS.TryGetValue(encAlg, out string value) ? value : encAlg;
        }

        internal static string GetHashAlgorithmName(string hashAlgorithm)
        {
            // Same fallback as GetKeyAlgorithmName: "1.2.840.113549.1.1.11" gives "SHA256", and an
            // unlisted OID comes back unchanged.
            return ALG_NAMES.TryGetValue(hashAlgorithm, out string value) ? value : hashAlgorithm;
        }
    }
}
