/*
 * Parameter error states; Ok is 0, so a default-initialised value equals Ok.
 */
namespace GrapeCity.Viewer.Common.Model
{
    public enum ErrorState
    {
        Ok,
        ExpectValue,
        HasOutstandingDependencies,
        ValidationFailed,
        DynamicValuesUnavailable,
        Communicating,
        IsValidation
    }
}
