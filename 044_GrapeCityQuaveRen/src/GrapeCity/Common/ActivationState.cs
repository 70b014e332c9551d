namespace GrapeCity.Common
{
    /// <summary>
    /// The state of a product licence as LicenseData.VerifyLicense reports it.
    /// </summary>
    enum ActivationState
    {
        NoLicense,
        InvalidLicense,
        Actived,
        ActivedExpired,
        TrialActived,
        TrialExpired,
        /// <summary>
        /// The designer's licence checks read an expired product licence under this name.
        /// </summary>
        ProductExpired = ActivedExpired,
    }
}
