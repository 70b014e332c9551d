/*
 * Base error that formats a prompt plus the localized message of an error code with the given
 * values, and keeps that code as an integer.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class BaseError : TypeScript.Error
    {
        #region constructors

        public BaseError(string prompt, ErrorCode errorCode, params object[] values)
            : base(_NativeExtension._format(prompt + ExceptionLocalization._errorMessage(errorCode), values))
        {
            _errorCode = (int)errorCode;
        }

        #endregion

        #region public properties

        public int _errorCode { get; private set; }

        #endregion
    }
}
