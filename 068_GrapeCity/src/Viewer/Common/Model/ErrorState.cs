/*
 * Values of IReportParameter.State, from Ok through missing value, outstanding dependencies and
 * failed validation.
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
