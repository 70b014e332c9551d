/*
 * Plugin exception that passes a localized message, an error code and format values to the base
 * error.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class PluginError : BaseError
    {
        public PluginError(ErrorCode errorCode, params object[] values) : base(ExceptionLocalization._errorMessage(ErrorCode.exceptionLocalization), errorCode, values) { }

    }
}
