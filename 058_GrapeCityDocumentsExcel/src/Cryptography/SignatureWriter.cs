/*
 * Writes, removes and checks XML digital signatures in a spreadsheet package opened from a stream,
 * using System.IO.Packaging. SaveSignatures signs once per SignatureInfo. For each one,
 * SignPackage collects the parts and relationships reachable from the main document relationship,
 * builds an office-object and a XAdES qualifying-properties DataObject from the info's fields, and
 * optionally adds valid and invalid signature-line images. It then passes all of them, with
 * matching references, to PackageDigitalSignatureManager.Sign. RemoveSignatures deletes signatures
 * whose part URI equals a shape's SignatureId, and OpenSignaturePackage returns a read-only
 * wrapper that verifies a signature by part URI and closes the package on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Cryptography
{
    internal class SignatureWriter
    {
        /// <summary>
        /// Relationship type whose targets are the roots of the part walk in SignPackage; parts not
        /// reachable from it are not signed.
        /// </summary>
        private static readonly string OfficeDocumentRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        /// <summary>
        /// Id given to the Signature element; both property objects point at it through their
        /// Target attribute, so the two must stay equal.
        /// </summary>
        private static readonly string PackageSignatureIdAttrValue = "idPackageSignature";
        /// <summary>
        /// Reference Type for the office object and the two signature-line image objects.
        /// </summary>
        private static readonly string XmlDigitalSignatureObjType = "http://www.w3.org/2000/09/xmldsig#Object";
        /// <summary>
        /// Reference Type for the idSignedProperties reference inside the qualifying properties.
        /// </summary>
        private static readonly string XadesSignedPropertiesType = "http://uri.etsi.org/01903#SignedProperties";
        /// <summary>
        /// Embedded resource read when no invalid-line image is supplied.
        /// </summary>
        private static readonly string InvalidSigLnImgResourceName = "GrapeCity.Documents.Excel.Resources.DigitalSignatureImages.InvalidSigLnImgMod.emf";
        /// <summary>
        /// Embedded resource read when no valid-line image is supplied.
        /// </summary>
        private static readonly string ValidSigLnImgResourceName = "GrapeCity.Documents.Excel.Resources.DigitalSignatureImages.ValidSigLnImgMod.emf";

        /// <summary>
        /// Applies the signatures one after another, so a second signature is added to a package
        /// that already holds the first; a null sequence does nothing.
        /// </summary>
        internal static void SaveSignatures(Stream stream, IEnumerable<SignatureInfo> signatures)
        {
            if (signatures != null)
            {
                // Remembered so that every reopen starts from the same place, since the package
                // reads and writes through the stream and may move its position.
                var pos = stream.Position;
                foreach (var i in signatures)
                {
                    // Disposing the package flushes the new signature parts into the stream before
                    // the next signature reopens it.
                    using (var package = Package.Open(stream, FileMode.Open, FileAccess.ReadWrite))
                    {
                        SignPackage(package, i);
                    }
                    stream.Position = pos;
                }
            }
        }

        /// <summary>
        /// Mirrors SaveSignatures by reopening the package for each shape and rewinding the stream
        /// afterwards. Each shape must have a non-null Signature, and shapes whose SignatureId is
        /// null or empty are skipped.
        /// </summary>
        internal static void RemoveSignatures(Stream stream, IEnumerable<SignatureShape> signatures)
        {
            if (signatures != null)
            {
                var pos = stream.Position;
                foreach (var i in signatures)
                {
                    using (var package = Package.Open(stream, FileMode.Open, FileAccess.ReadWrite))
                    {
                        var uri = i.Signature.SignatureId;
                        if (!string.IsNullOrEmpty(uri))
                        {
                            RemoveSignature(package, uri);
                        }
                    }
                    stream.Position = pos;
                }
            }
        }

        /// <summary>
        /// Finds the signature whose part URI, compared by OriginalString, equals drUri and removes
        /// it; no match leaves the package unchanged.
        /// </summary>
        private static void RemoveSignature(Package package, string drUri)
        {
            var signedXml = new PackageDigitalSignatureManager(package) { CertificateOption = CertificateEmbeddingOption.NotEmbedded};
            foreach (var i in signedXml.Signatures)
            {
                var uri = i.SignaturePart.Uri;
                if (uri.OriginalString == drUri)
                {
                    signedXml.RemoveSignature(uri);
                    // Only the first match is removed, and enumeration stops once the signature
                    // collection has changed.
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the signature's objects and references in parallel lists, where each reference
        /// URI names the Id of one object, e.g. #idOfficeObject points to the Object with Id
        /// idOfficeObject. Renaming an Id therefore requires renaming its reference.
        /// </summary>
        private static void SignPackage(Package package, SignatureInfo a)
        {
            var cert = a.Certificate;

            var packageParts = new List<Uri>();
            var packageRelSels = new List<PackageRelationshipSelector>();
            // Each main document relationship seeds a recursive walk that adds its parts and
            // relationships to the signed set.
            foreach (var rel in package.GetRelationshipsByType(OfficeDocumentRelationshipType))
            {
                CollectPackageParts(rel, packageParts, packageRelSels);
            }

            var signedXml = new PackageDigitalSignatureManager(package);
            // The signing certificate is stored inside the signature part.
            signedXml.CertificateOption = CertificateEmbeddingOption.InSignaturePart;

            var setupId = a.SignatureGuid;
            // With a SignatureGuid, the setup id is the GUID's braced, hyphenated, upper-case
            // text; without one, the SetupID element is empty.
            var officeObj = CreateOfficeObject(setupId.HasValue ? setupId.Value.ToString("B").ToUpperInvariant() : string.Empty, a);

            var reference = new Reference("#idOfficeObject") {Type = XmlDigitalSignatureObjType};
            var qualyfingObj = CreateQualifyingProperties(a);
            var qualyfingObjReference = new Reference("#idSignedProperties") { Type = XadesSignedPropertiesType };
            // The signed properties are canonicalized with C14N before being digested, while the
            // office object reference carries no transform.
            qualyfingObjReference.AddTransform(new XmlDsigC14NTransform());
            var objs = new List<DataObject> { officeObj, qualyfingObj };
            var transforms = new List<Reference> { reference, qualyfingObjReference };

            // Signature-line images are signed only when a setup id exists, which gives four
            // objects and references instead of two.
            if (setupId != null)
            {
                DataObject validSigLnImgObj, invalidSigLnImgObj;
                Reference validSigLnImgRef, invalidSigLnImgRef;
                CreateSignatureImageObjects(out validSigLnImgObj, out validSigLnImgRef, out invalidSigLnImgObj, out invalidSigLnImgRef, a.ValidLineImage, a.InvalidLineImage);
                objs.Add(validSigLnImgObj);
                objs.Add(invalidSigLnImgObj);
                transforms.Add(validSigLnImgRef);
                transforms.Add(invalidSigLnImgRef);
            }
            // Signs packageParts and packageRelSels with cert and embeds objs; the list named
            // transforms holds the references to those objects.
            signedXml.Sign(packageParts, cert, packageRelSels, PackageSignatureIdAttrValue, objs, transforms);
        }

        /// <summary>
        /// Chooses each image on its own: a supplied array is used when it is non-null and
        /// non-empty, otherwise the matching embedded resource is read whole. The reference Ids
        /// match the Ids written by the two image object builders.
        /// </summary>
        private static void CreateSignatureImageObjects(out DataObject validSigLnImgObj, out Reference validSigLnImgRef, out DataObject invalidSigLnImgObj, out Reference invalidSigLnImgRef, byte[] validSigLnImg, byte[] invalidSigLnImg)
        {
            byte[] validImg;
            if (validSigLnImg != null && validSigLnImg.Length != 0)
                validImg = validSigLnImg;
            else
            {
                var stream = ResourceTable.OpenStream(ValidSigLnImgResourceName);
                validImg = StreamExtensions.ReadBytesLong(stream, stream.Length);
            }
            validSigLnImgObj = CreateValidSigLnImgObject(validImg);
            validSigLnImgRef = new Reference("#idValidSigLnImg") { Type = XmlDigitalSignatureObjType };

            byte[] invalidImg;
            if (invalidSigLnImg != null && invalidSigLnImg.Length != 0)
                invalidImg = invalidSigLnImg;
            else
            {
                var stream = ResourceTable.OpenStream(InvalidSigLnImgResourceName);
                invalidImg = StreamExtensions.ReadBytesLong(stream, stream.Length);
            }
            invalidSigLnImgObj = CreateInvalidSigLnImgObject(invalidImg);
            invalidSigLnImgRef = new Reference("#idInvalidSigLnImg") { Type = XmlDigitalSignatureObjType };
        }

        /// <summary>
        /// Wraps the image as Base64 text in an xmldsig Object with Id idValidSigLnImg.
        /// </summary>
        private static DataObject CreateValidSigLnImgObject(byte[] img)
        {
            var xmlStr = new StringBuilder();
            xmlStr.Append($"<Object Id=\"idValidSigLnImg\" xmlns=\"http://www.w3.org/2000/09/xmldsig#\">");
            var d = Convert.ToBase64String(img);
            xmlStr.Append(d);
            xmlStr.Append("</Object>");
            return GetXmlObject(xmlStr);
        }

        /// <summary>
        /// Same layout as the valid image, but with Id idInvalidSigLnImg.
        /// </summary>
        private static DataObject CreateInvalidSigLnImgObject(byte[] img)
        {
            var xmlStr = new StringBuilder();
            xmlStr.Append($"<Object Id=\"idInvalidSigLnImg\" xmlns=\"http://www.w3.org/2000/09/xmldsig#\">");
            var d = Convert.ToBase64String(img);
            xmlStr.Append(d);
            xmlStr.Append("</Object>");

            return GetXmlObject(xmlStr);
        }

        /// <summary>
        /// Builds the XAdES QualifyingProperties object targeting #idPackageSignature. Text fields
        /// are escaped, and DigestValue must be non-null because Convert.ToBase64String throws on
        /// null.
        /// </summary>
        private static DataObject CreateQualifyingProperties(SignatureInfo a)
        {
            var xmlStr = new StringBuilder();
            xmlStr.AppendLine(@"<Object xmlns=""http://www.w3.org/2000/09/xmldsig#"">");
            xmlStr.AppendLine(@"  <xd:QualifyingProperties xmlns:xd=""http://uri.etsi.org/01903/v1.3.2#"" Target=""#idPackageSignature"">");
            xmlStr.AppendLine(@"    <xd:SignedProperties Id=""idSignedProperties"">");
            xmlStr.AppendLine(@"      <xd:SignedSignatureProperties>");

            // The "s" pattern yields yyyy-MM-ddTHH:mm:ss, and a literal Z is appended whatever the
            // DateTime's Kind.
            xmlStr.Append(@"        <xd:SigningTime>").Append(a.SigningTime.ToString("s")).AppendLine("Z</xd:SigningTime>");

            xmlStr.AppendLine(@"        <xd:SigningCertificate>");
            xmlStr.AppendLine(@"          <xd:Cert>");
            xmlStr.AppendLine(@"            <xd:CertDigest>");
            // The digest is labeled SHA-256; DigestValue is written as given and not computed
            // here.
            xmlStr.AppendLine(@"              <DigestMethod Algorithm=""http://www.w3.org/2001/04/xmlenc#sha256""/>");
            xmlStr.Append(@"              <DigestValue>").Append(Convert.ToBase64String(a.DigestValue)).AppendLine("</DigestValue>");
            xmlStr.AppendLine(@"            </xd:CertDigest>");
            xmlStr.AppendLine(@"            <xd:IssuerSerial>");
            xmlStr.Append(@"              <X509IssuerName>").Append(EscapeString(a.IssuerName)).AppendLine("</X509IssuerName>");
            xmlStr.Append(@"              <X509SerialNumber>").Append(EscapeString(a.SerialNumber)).AppendLine("</X509SerialNumber>");
            xmlStr.AppendLine(@"            </xd:IssuerSerial>");
            xmlStr.AppendLine(@"          </xd:Cert>");
            xmlStr.AppendLine(@"        </xd:SigningCertificate>");

            xmlStr.AppendLine(@"        <xd:SignaturePolicyIdentifier>");
            xmlStr.AppendLine(@"          <xd:SignaturePolicyImplied/>");
            xmlStr.AppendLine(@"        </xd:SignaturePolicyIdentifier>");

            xmlStr.AppendLine(@"        <xd:SignatureProductionPlace>");
            xmlStr.Append(@"          <xd:City>").Append(EscapeString(a.City)).AppendLine("</xd:City>");
            xmlStr.Append(@"          <xd:StateOrProvince>").Append(EscapeString(a.StateOrProvince)).AppendLine("</xd:StateOrProvince>");
            xmlStr.Append(@"          <xd:PostalCode>").Append(EscapeString(a.PostalCode)).AppendLine("</xd:PostalCode>");
            xmlStr.Append(@"          <xd:CountryName>").Append(EscapeString(a.CountryName)).AppendLine("</xd:CountryName>");
            xmlStr.AppendLine(@"        </xd:SignatureProductionPlace>");

            xmlStr.AppendLine(@"        <xd:SignerRole>");
            xmlStr.AppendLine(@"          <xd:ClaimedRoles>");
            xmlStr.Append(@"            <xd:ClaimedRole>").Append(EscapeString(a.SignerRole)).AppendLine("</xd:ClaimedRole>");
            xmlStr.AppendLine(@"          </xd:ClaimedRoles>");
            xmlStr.AppendLine(@"        </xd:SignerRole>");

            xmlStr.AppendLine(@"      </xd:SignedSignatureProperties>");
            xmlStr.AppendLine(@"      <xd:SignedDataObjectProperties>");
            xmlStr.AppendLine(@"        <xd:CommitmentTypeIndication>");
            xmlStr.AppendLine(@"          <xd:CommitmentTypeId>");
            // The commitment type identifier is fixed; only its description and qualifier come
            // from the info.
            xmlStr.AppendLine(@"            <xd:Identifier>http://uri.etsi.org/01903/v1.2.2#ProofOfApproval</xd:Identifier>");
            xmlStr.Append(@"            <xd:Description>").Append(EscapeString(a.CommitmentTypeDescription)).AppendLine("</xd:Description>");
            xmlStr.AppendLine(@"          </xd:CommitmentTypeId>");
            xmlStr.AppendLine(@"          <xd:AllSignedDataObjects/>");
            xmlStr.AppendLine(@"          <xd:CommitmentTypeQualifiers>");
            xmlStr.Append(@"            <xd:CommitmentTypeQualifier>").Append(EscapeString(a.CommitmentTypeQualifier)).AppendLine("</xd:CommitmentTypeQualifier>");
            xmlStr.AppendLine(@"          </xd:CommitmentTypeQualifiers>");
            xmlStr.AppendLine(@"        </xd:CommitmentTypeIndication>");
            xmlStr.AppendLine(@"      </xd:SignedDataObjectProperties>");
            xmlStr.AppendLine(@"    </xd:SignedProperties>");
            xmlStr.AppendLine(@"  </xd:QualifyingProperties>");
            xmlStr.AppendLine(@"</Object>");

            return GetXmlObject(xmlStr);
        }

        /// <summary>
        /// Replaces XML-special characters such as &lt; and &amp; with entities so that
        /// GetXmlObject can parse the text. A null input yields null, which Append writes as
        /// nothing, leaving an empty element.
        /// </summary>
        private static string EscapeString(string input)
        {
            return SecurityElement.Escape(input);
        }

        /// <summary>
        /// Builds the office object whose Id matches the #idOfficeObject reference. Integer fields
        /// are appended unescaped as decimal text, and a null SignatureImage yields an empty
        /// element.
        /// </summary>
        private static DataObject CreateOfficeObject(string setupId, SignatureInfo a)
        {
            var signatureImage = a.SignatureImage == null ? string.Empty : Convert.ToBase64String(a.SignatureImage);

            var sb = new StringBuilder();

            sb.AppendLine(@"  <Object Id=""idOfficeObject"" xmlns=""http://www.w3.org/2000/09/xmldsig#"">");
            sb.AppendLine(@"    <SignatureProperties>");
            sb.AppendLine(@"      <SignatureProperty Id=""idOfficeV1Details"" Target=""#idPackageSignature"">");

            sb.AppendLine(@"        <SignatureInfoV1 xmlns=""http://schemas.microsoft.com/office/2006/digsig"">");
            // setupId is not escaped; SignPackage passes either an empty string or GUID text.
            sb.Append(@"          <SetupID>").Append(setupId).AppendLine("</SetupID>");
            sb.Append(@"          <SignatureText>").Append(EscapeString(a.SignatureText)).AppendLine("</SignatureText>");
            sb.Append(@"          <SignatureImage>").Append(signatureImage).AppendLine("</SignatureImage>");
            sb.Append(@"          <SignatureComments>").Append(EscapeString(a.SignatureComments)).AppendLine("</SignatureComments>");
            sb.Append(@"          <WindowsVersion>").Append(EscapeString(a.WindowsVersion)).AppendLine("</WindowsVersion>");
            sb.Append(@"          <OfficeVersion>").Append(EscapeString(a.OfficeVersion)).AppendLine("</OfficeVersion>");
            sb.Append(@"          <ApplicationVersion>").Append(EscapeString(a.ApplicationVersion)).AppendLine("</ApplicationVersion>");
            sb.Append(@"          <Monitors>").Append(a.Monitors).AppendLine("</Monitors>");
            sb.Append(@"          <HorizontalResolution>").Append(a.HorizontalResolution).AppendLine("</HorizontalResolution>");
            sb.Append(@"          <VerticalResolution>").Append(a.VerticalResolution).AppendLine("</VerticalResolution>");
            sb.Append(@"          <ColorDepth>").Append(a.ColorDepth).AppendLine("</ColorDepth>");
            // The provider and type elements are written as fixed literals.
            sb.AppendLine(@"          <SignatureProviderId>{00000000-0000-0000-0000-000000000000}</SignatureProviderId>");
            sb.AppendLine(@"          <SignatureProviderUrl></SignatureProviderUrl>");
            sb.AppendLine(@"          <SignatureProviderDetails>9</SignatureProviderDetails>");
            sb.AppendLine(@"          <SignatureType>2</SignatureType>");
            sb.AppendLine(@"        </SignatureInfoV1>");

            // The second block carries only the two address lines.
            sb.AppendLine(@"        <SignatureInfoV2 xmlns=""http://schemas.microsoft.com/office/2006/digsig"">");
            sb.Append(@"          <Address1>").Append(EscapeString(a.Address1)).AppendLine("</Address1>");
            sb.Append(@"          <Address2>").Append(EscapeString(a.Address2)).AppendLine("</Address2>");
            sb.AppendLine(@"        </SignatureInfoV2>");
            sb.AppendLine(@"      </SignatureProperty>");
            sb.AppendLine(@"    </SignatureProperties>");
            sb.AppendLine(@"  </Object>");

            return GetXmlObject(sb);
        }

        /// <summary>
        /// Parses the built text into an XmlDocument and loads its root element into a DataObject;
        /// malformed text, such as an unescaped &amp;, throws here.
        /// </summary>
        private static DataObject GetXmlObject(StringBuilder sb)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sb.ToString());
            
            var obj = new DataObject();
            obj.LoadXml(xmlDoc.DocumentElement);
            return obj;
        }

        /// <summary>
        /// Adds a selector for every relationship, including external ones, but follows only
        /// internal targets. The Contains check on part URIs stops cycles and means each part's
        /// relationships are walked once. For example, two relationships to the same part add two
        /// selectors but only one part.
        /// </summary>
        private static void CollectPackageParts(PackageRelationship rel, List<Uri> packageParts, List<PackageRelationshipSelector> packageRelSels)
        {
            var relSel = new PackageRelationshipSelector(rel.SourceUri, PackageRelationshipSelectorType.Id, rel.Id);
            packageRelSels.Add(relSel);

            if (rel.TargetMode != TargetMode.Internal) return;
            // ResolvePartUri turns a target that may be relative to its source part into an
            // absolute part URI.
            var part = rel.Package.GetPart(PackUriHelper.ResolvePartUri(rel.SourceUri, rel.TargetUri));
            if (!packageParts.Contains(part.Uri))
            {
                packageParts.Add(part.Uri);

                foreach (var r in part.GetRelationships())
                {
                    CollectPackageParts(r, packageParts, packageRelSels);
                }
            }
        }

        /// <summary>
        /// Opens the package read-only; the caller must dispose the returned SignaturePackage to
        /// close it.
        /// </summary>
        public static SignaturePackage OpenSignaturePackage(Stream stream)
        {
            var package = Package.Open(stream, FileMode.Open, FileAccess.Read);
            var mgr = new PackageDigitalSignatureManager(package);
            return new SignaturePackage(package, mgr);
        }

        /// <summary>
        /// Returns true only when the chain check reports no status flags at all; any flag makes it
        /// false.
        /// </summary>
        internal static bool IsCertificateValid(X509Certificate2 certificate)
        {
            var chainStatus = PackageDigitalSignatureManager.VerifyCertificate(certificate);
            return chainStatus == X509ChainStatusFlags.NoError;
        }

        /// <summary>
        /// Holds an open package and its signature manager for verification.
        /// </summary>
        internal class SignaturePackage : IDisposable
        {
            private readonly PackageDigitalSignatureManager _signerManager;
            private Package _package;

            public SignaturePackage(Package package, PackageDigitalSignatureManager signerManager)
            {
                _package = package;
                _signerManager = signerManager;
            }

            /// <summary>
            /// Returns the verify result of the first signature whose part URI, by OriginalString,
            /// equals uri, and false when none matches.
            /// </summary>
            public bool HasValidSignature(string uri)
            {
                foreach (var signature in _signerManager.Signatures)
                {
                    if (uri == signature.SignaturePart.Uri.OriginalString)
                        return signature.Verify() == VerifyResult.Success;
                }
                return false;
            }

            /// <summary>
            /// Clearing _package after closing makes a second call do nothing.
            /// </summary>
            public void Dispose()
            {
                _package?.Close();
                _package = null;
            }
        }
    }
}
