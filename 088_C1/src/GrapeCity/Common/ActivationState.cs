/*
 * Five enums with the same six members and values, from NoLicense at 0 to TrialExpired at 5. Apart
 * from NoLicense and InvalidLicense, the members come in pairs, each activated state followed by
 * its expired one, first for the product and then for the trial. The types are distinct, so a
 * value moves between them only by an explicit cast, which keeps the number and therefore the
 * matching name.
 */
namespace GrapeCity.Common
{
    internal enum ActivationState
    {
        NoLicense = 0,
        InvalidLicense = 1,
        ProductActivated = 2,
        ProductExpired = 3,
        TrialActivated = 4,
        TrialExpired = 5,
    }

    internal enum ActivationState1
    {
        NoLicense = 0,
        InvalidLicense = 1,
        ProductActivated = 2,
        ProductExpired = 3,
        TrialActivated = 4,
        TrialExpired = 5,
    }

    internal enum ActivationState2
    {
        NoLicense = 0,
        InvalidLicense = 1,
        ProductActivated = 2,
        ProductExpired = 3,
        TrialActivated = 4,
        TrialExpired = 5,
    }

    internal enum ActivationState3
    {
        NoLicense = 0,
        InvalidLicense = 1,
        ProductActivated = 2,
        ProductExpired = 3,
        TrialActivated = 4,
        TrialExpired = 5,
    }

    internal enum ActivationState4
    {
        NoLicense = 0,
        InvalidLicense = 1,
        ProductActivated = 2,
        ProductExpired = 3,
        TrialActivated = 4,
        TrialExpired = 5,
    }
}
