namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The signer's details given when a workbook is signed (ISignature.Sign): the signer's role
    /// and address, the commitment, the comments and the signing system's description.
    /// </summary>
    public class SignatureDetails
    {
        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string ApplicationVersion { get; set; }

        public string City { get; set; }

        public string ClaimedRole { get; set; }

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
    }
}
