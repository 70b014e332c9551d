/*
 * Maps the license state reported by the base check to a page limit and a notice. A license or an
 * unexpired evaluation allows unlimited pages and produces no notice. An expired evaluation, no
 * license, or any other state limits loading to five pages and yields a notice that states that
 * limit.
 */
namespace GrapeCity.Documents.OpenType
{
    internal class PdfLicenseInfo : LicenseCheckBase
    {
        private const int EvaluationPageLimit = 5;
        private const string ProductCode = "TZH6";

        /// <summary>
        /// Pairs each code with a version pattern; the base class receives this table through
        /// ProductEntries.
        /// </summary>
        private static readonly (string, string)[] VersionCodes =
        {
            ("BVJH", "v1.*"),
            ("4AS4", "v2.*"),
            ("ABC3", "v3.*"),
            ("QWSH", "v4.*"),
            ("ONMD", "v5.*"),
            ("GU4A", "v6.*"),
            ("XDWT", "v7.*"),
        };

        protected override string ProductName => "DsPdf";
        protected override (string, string)[] ProductEntries => VersionCodes;

        public PdfLicenseInfo(string licenseKey, bool option) : base(ProductCode, licenseKey, option)
        {
        }

        /// <summary>
        /// Returns null and sets isValid to true when loading is unrestricted; otherwise it returns
        /// a notice and false. In both failing branches PageLimit applies the same state rules, so
        /// the number put into the notice is the evaluation limit.
        /// </summary>
        public override string ResolveLicenseKey(out bool isValid)
        {
            switch (LicenseData.State)
            {
                case LicenseStatus.Licensed:
                    isValid = true;
                    return null;
                case LicenseStatus.Evaluation:
                    if (LicenseData.Expired)
                    {
                        isValid = false;
                        return string.Format("Expired evaluation copy of {0}. Loading limited to {1} pages. Email {2} to purchase license.",
                            "Document Solutions for PDF", PageLimit, "sales@vendor.example");
                    }
                    else
                    {
                        isValid = true;
                        return null;
                    }
                case LicenseStatus.Unlicensed:
                // Any state not listed above gets the unlicensed handling.
                default:
                    isValid = false;
                    return string.Format("Unlicensed copy of {0}. Loading limited to {1} pages. Email {2} to get your 30-day evaluation key.",
                        "Document Solutions for PDF", PageLimit, "sales@vendor.example");
            }
        }

        /// <summary>
        /// The same value as PageLimit under another name.
        /// </summary>
        public int MaxPageCount => PageLimit;

        /// <summary>
        /// int.MaxValue stands for no limit. The cases mirror ResolveLicenseKey, so for a given
        /// state the limit matches the validity flag.
        /// </summary>
        public int PageLimit
        {
            get
            {
                switch (LicenseData.State)
                {
                    case LicenseStatus.Licensed:
                        return int.MaxValue;
                    case LicenseStatus.Evaluation:
                        if (LicenseData.Expired) return EvaluationPageLimit;
                        else return int.MaxValue;
                    case LicenseStatus.Unlicensed:
                    default:
                        return EvaluationPageLimit;
                }
            }
        }
    }
}
