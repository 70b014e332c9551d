/*
 * Maps the base license state to a numeric code and derives from that code the notice text and the
 * paragraph cap for generated documents. LicenseState, GetLicenseMessage and ParagraphLimit all
 * read base.Info, so they agree with each other. A full license or an unexpired evaluation gives
 * no message and no cap. An expired evaluation or any other state gives a notice that quotes the
 * same limit ParagraphLimit returns.
 */
namespace GrapeCity.Documents.Core
{
    internal class WordLicenseNotice : LicenseBase
    {
        const string _productName = "DsWord";

        protected override string ProductName => _productName;

        /// <summary>
        /// The key pairs in _evalKeys are handed to the base class through this property.
        /// </summary>
        protected override (string publicKey, string userId)[] VersionKeys => _evalKeys;

        /// <summary>
        /// EvaluationUserId is passed to the base constructor together with the given key and the
        /// validate flag.
        /// </summary>
        public WordLicenseNotice(
          string licenseKey,
          bool validate)
          : base(EvaluationUserId, licenseKey, validate)
        {
        }

        /// <summary>
        /// States 1 and -1 return no message and set display to true. State -2 and every other
        /// state return a notice and set display to false. The notice embeds ParagraphLimit, which
        /// for these states is TrialParagraphLimit.
        /// </summary>
        public override string GetLicenseMessage(out bool display)
        {
            switch (this.LicenseState)
            {
                case 1:
                    display = true;
                    return null;
                case -1:
                    display = true;
                    return null;
                case -2:
                    display = false;
                    return $"Created with expired evaluation copy of {ProductTitle}. " +
                        $"The document is limited to {ParagraphLimit} paragraphs. " +
                        $"Contact %mailto:{SalesEmail}|{SalesEmail}% to purchase license.";
                default:
                    display = false;
                    return $"Created with unlicensed copy of {ProductTitle}. " +
                        "The document is limited to " +
                        $"{ParagraphLimit} paragraphs. " +
                        $"Contact %mailto:{SalesEmail}|{SalesEmail}% to get your 30-day evaluation key.";
            }
        }

        /// <summary>
        /// Returns 1 for Licensed and -1 for Evaluation. It returns -2 for Evaluation when base.Info.IsExpired
        /// is set, and that state gets the expired-evaluation notice. It returns 0 for everything
        /// else.
        /// </summary>
        public int LicenseState
        {
            get
            {
                global::LicenseState state = base.Info.State;
                switch (state)
                {
                    case global::LicenseState.Evaluation:
                        if (base.Info.IsExpired)
                            return -2;
                        return -1;
                    case global::LicenseState.Licensed:
                        return 1;
                    // Any state other than Evaluation and Licensed maps to 0, which gets the
                    // unlicensed notice in GetLicenseMessage.
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Unlimited (int.MaxValue) when licensed, or in evaluation while base.Info.IsExpired is unset.
        /// Otherwise the limit is TrialParagraphLimit, the same number quoted in the notices.
        /// </summary>
        public int ParagraphLimit
        {
            get
            {
                global::LicenseState state = base.Info.State;
                switch (state)
                {
                    case global::LicenseState.Evaluation:
                        if (base.Info.IsExpired)
                            return TrialParagraphLimit;
                        return int.MaxValue;
                    case global::LicenseState.Licensed:
                        return int.MaxValue;
                    default:
                        return TrialParagraphLimit;
                }
            }
        }

        /// <summary>
        /// Maximum number of paragraphs in a document created without a valid license.
        /// </summary>
        private const int TrialParagraphLimit = 200;

        private const string ProductTitle = "Document Solutions for Word";
        private const string SalesEmail = "sales@vendor.example";

        private const string EvaluationUserId = "T4L1";

        private static readonly (string publicKey, string userId)[] _evalKeys = new[]
        {
            ("K5HO", "v2.*"),
            ("JS3X", "v3.*"),
            ("KQB4", "v4.*"),
            ("PW45", "v5.*"),
            ("N8PS", "v6.*"),
        };
    }
}
