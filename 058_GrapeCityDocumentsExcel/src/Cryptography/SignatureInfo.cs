/*
 * Carries the values SignatureWriter needs for one package signature. Certificate signs the
 * package. The text, image, comment, machine and address fields go into the idOfficeObject XML.
 * Place, role, commitment, issuer, serial, digest and signing time go into the XAdES qualifying
 * properties. SignatureGuid decides whether signature-line images are signed, and SignatureId
 * identifies the signature part to delete.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace GrapeCity.Documents.Excel.Cryptography
{
    /// <summary>
    /// Holds the data written into a package signature.
    /// </summary>
    internal class SignatureInfo
    {
        public X509Certificate2 Certificate { get; set; }

        public string SignatureText { get; set; }

        public byte[] SignatureImage { get; set; }

        public DateTime SigningTime { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string ApplicationVersion { get; set; }

        public string City { get; set; }

        public string SignerRole { get; set; }

        public int ColorDepth { get; set; }

        public string CommitmentTypeQualifier { get; set; }

        public string CountryName { get; set; }

        public string CommitmentTypeDescription { get; set; }

        public int HorizontalResolution { get; set; }

        public int Monitors { get; set; }

        public string OfficeVersion { get; set; }

        public string PostalCode { get; set; }

        public string SignatureComments { get; set; }

        public string StateOrProvince { get; set; }

        public int VerticalResolution { get; set; }

        public string WindowsVersion { get; set; }

        public string AdditionalText { get; set; }

        /// <summary>
        /// Must be non-null when signing; it is written as Base64 as given, without being computed.
        /// </summary>
        public byte[] DigestValue { get; set; }

        public string IssuerName { get; set; }

        public string SerialNumber { get; set; }

        public byte[] ValidLineImage { get; set; }

        public byte[] InvalidLineImage { get; set; }

        public string SetupIdentifier { get; set; }

        /// <summary>
        /// When null, SetupID is written empty and no line images are signed.
        /// </summary>
        public Guid? SignatureGuid { get; set; }

        public string ProviderUrl { get; set; }

        public string ProviderDetails { get; set; }

        public string ProviderId { get; set; }

        public string ProviderName { get; set; }

        public string ProviderNote { get; set; }

        /// <summary>
        /// Compared with the signature part URI's OriginalString when removing.
        /// </summary>
        public string SignatureId { get; set; }
    }
}
