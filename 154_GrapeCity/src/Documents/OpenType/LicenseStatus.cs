namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// What a licence key check found.
    /// </summary>
    internal enum LicenseStatus
    {
        None = 0,
        Unverified,
        Unlicensed,
        Evaluation,
        Licensed,
        Perpetual,
        Subscription
    }
}
