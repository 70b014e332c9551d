/*
 * Error whose message is the localized runtime-error text followed by the given code's message.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class RuntimeError : BaseError
    {
        #region constructors

        public RuntimeError(ErrorCode errorCode, params object[] values) : base(ExceptionLocalization._errorMessage(ErrorCode._runtimeError), errorCode, values)
        {
        }
        #endregion
    }
}
