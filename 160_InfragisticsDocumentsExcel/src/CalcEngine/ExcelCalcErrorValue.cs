namespace Infragistics.Documents.Excel.CalcEngine
{
	/// <summary>
	/// Represents a formula error value.
	/// </summary>
	public class ExcelCalcErrorValue
	{
		private ExcelCalcErrorCode errorCode;
		private string errorMessage;
		private object errorValue;

		/// <summary>
		/// Initializes a new instance of the ExcelCalcErrorValue class.
		/// </summary>
		/// <param name="code">The error code.</param>
		public ExcelCalcErrorValue(ExcelCalcErrorCode code)
		{
			this.errorCode = code;

			// set the message
			if (code == ExcelCalcErrorCode.Div)
				this.errorMessage = Utilities.GetString("Error_UCErrorCode_Div");
			else if (code == ExcelCalcErrorCode.NA)
				this.errorMessage = Utilities.GetString("Error_UCErrorCode_NA");
			else if (code == ExcelCalcErrorCode.Num)
				this.errorMessage = Utilities.GetString("Error_UCErrorCode_Num");
			else if (code == ExcelCalcErrorCode.Reference)
				this.errorMessage = Utilities.GetString("Error_UCErrorCode_Reference");
			else if (code == ExcelCalcErrorCode.Value)
				this.errorMessage = Utilities.GetString("Error_UCErrorCode_Value");
			else
				this.errorMessage = Utilities.GetString("Error_UCErrorCode_Unknown");

			// Error codes that only exist in Excel get the message of the corresponding Excel error.
			this.InitializeMessageFromExcelCodes(code);
		}

		/// <summary>
		/// Runs after the general message is set and replaces it for Null and Name, which otherwise
		/// fall through to the unknown message.
		/// </summary>
		private void InitializeMessageFromExcelCodes(ExcelCalcErrorCode code)
		{
			if (code == ExcelCalcErrorCode.Null)
			{
				this.errorMessage = Utilities.GetString("Error_UCErrorCode_Null");
				return;
			}

			if (code == ExcelCalcErrorCode.Name)
				this.errorMessage = Utilities.GetString("Error_UCErrorCode_Name");
		}

		/// <summary>
		/// Initializes a new instance of the ExcelCalcErrorValue class.
		/// </summary>
		/// <param name="code">The error code.</param>
		/// <param name="message">The error message.</param>
		public ExcelCalcErrorValue(ExcelCalcErrorCode code, string message)
		{
			this.errorCode = code;
			this.errorMessage = message;
		}

		/// <summary>
		/// Initializes a new instance of the ExcelCalcErrorValue class.
		/// </summary>
		/// <param name="code">The error code.</param>
		/// <param name="message">The error message.</param>
		/// <param name="value">The error value.</param>
		public ExcelCalcErrorValue(ExcelCalcErrorCode code, string message, object value)
		{
			this.errorCode = code;
			this.errorMessage = message;
			this.errorValue = value;
		}

		/// <summary>
		/// The error code.
		/// </summary>
		public ExcelCalcErrorCode Code
		{
			get { return this.errorCode; }
		}

		/// <summary>
		/// The error message.
		/// </summary>
		public string Message
		{
			get { return this.errorMessage; }
		}

		/// <summary>
		/// The error value.
		/// </summary>
		public object ErrorValue
		{
			get { return this.errorValue; }
		}

		/// <summary>
		/// Returns normal Excel error message.
		/// </summary>
		/// <returns>The error message.</returns>
		public override string ToString()
		{
			if (this.errorCode == ExcelCalcErrorCode.Div)
				return Utilities.GetString("Value_UCErrorCode_Div");
			else if (this.errorCode == ExcelCalcErrorCode.Num)
				return Utilities.GetString("Value_UCErrorCode_Num");
			else if (this.errorCode == ExcelCalcErrorCode.NA)
				return Utilities.GetString("Value_UCErrorCode_NA");
			else if (this.errorCode == ExcelCalcErrorCode.Value)
				return Utilities.GetString("Value_UCErrorCode_Value");
			else if (this.errorCode == ExcelCalcErrorCode.Reference)
				return Utilities.GetString("Value_UCErrorCode_Reference");
			else if (this.errorCode == ExcelCalcErrorCode.Null)
				return Utilities.GetString("Value_UCErrorCode_Null");
			else if (this.errorCode == ExcelCalcErrorCode.Name)
				return Utilities.GetString("Value_UCErrorCode_Name");
			else
				return Utilities.GetString("Value_UCErrorCode_Unknown");
		}

		/// <summary>
		/// A stored UltraCalcException is rethrown as it is. Any other stored value, including
		/// null, is wrapped together with this error.
		/// </summary>
		internal void RaiseException()
		{
			//If a UltraCalcException was stored as the error value then
			//rethrow it now
			UltraCalcException e = this.errorValue as UltraCalcException;
			if (e != null)
				throw e;
			
			throw new UltraCalcErrorException(this);
		}


		/// <summary>
		/// Shared instances, so these must not be changed after they are created.
		/// </summary>
		internal static readonly ExcelCalcErrorValue NameError = new ExcelCalcErrorValue(ExcelCalcErrorCode.Name);
		internal static readonly ExcelCalcErrorValue ReferenceError = new ExcelCalcErrorValue(ExcelCalcErrorCode.Reference);
	}
}
