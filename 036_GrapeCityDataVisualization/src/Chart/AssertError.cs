/*
 * Error whose message is the localized assert-error text followed by the given code's message.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class AssertError : BaseError
    {
        #region constructors

        public AssertError(ErrorCode errorCode, params object[] values) : base(ExceptionLocalization._errorMessage(ErrorCode._assertError), errorCode, values)
        {
        }

        #endregion
    }
}
