namespace GrapeCity.Common
{
    /// <summary>
    /// NoLicense is 0, so an unset state reads as no license.
    /// </summary>
    internal enum ActivationState
    {
        NoLicense,
        InvalidLicense,
        ProductActivated,
        ProductExpired,
        TrialActivated,
        TrialExpired,
        DeploymentActivated,
        DeploymentExpired,
        // 142's WPF licence validator gives an expired product licence this state.
        NotActivated,
    }
}
