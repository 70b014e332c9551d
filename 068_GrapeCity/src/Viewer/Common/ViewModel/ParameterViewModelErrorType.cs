/*
 * Parameter validation error kinds: missing value, invalid value, or extended.
 */
namespace GrapeCity.Viewer.Common.ViewModel
{
    public enum ParameterViewModelErrorType
    {
        ValidationErrorValueRequired,
        ValidationErrorInvalidParameterValue,
        Extended
    }
}
