namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// 錯誤：將 Json 轉換為 Option 時顯示錯誤
	/// </summary>
	public class OptionError : BaseError
	{
		/// <summary>
		/// Every option error shares the OptionIncorrect message; the specific code and offending
		/// values travel as separate arguments.
		/// </summary>
		public OptionError(ErrorCode errorCode, params object[] values) : base(ExceptionLocalization._errorMessage(ErrorCode.OptionIncorrect), errorCode, values) { }
	}
}
