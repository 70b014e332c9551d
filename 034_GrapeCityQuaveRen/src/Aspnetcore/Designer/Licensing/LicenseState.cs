namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    /// <summary>
    /// Represents a list of license statuses.
    /// </summary>
    internal enum LicenseState
    {
        /// <summary>
        /// There is no license.
        /// </summary>
        NoLicense,
        /// <summary>
        /// The license is invalid.
        /// </summary>
        InvalidLicense,
        /// <summary>
        /// The product has been activated.
        /// </summary>
        ProductActivated,
        /// <summary>
        /// The product has been activated, but the license has expired.
        /// </summary>
        ProductExpired,
        /// <summary>
        /// The product is in trial mode.
        /// </summary>
        TrialActivated,
        /// <summary>
        /// The trial period is over.
        /// </summary>
        TrialExpired,
    }
}
