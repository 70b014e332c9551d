/*
 * Carries the outcome of running a data validation: a validity flag, arbitrary data and the
 * validation that produced it, with Default starting out valid.
 */
namespace GrapeCity.Spreadsheet
{
	public struct DataValidationExecutedResult
	{
		internal static DataValidationExecutedResult Default;

		internal bool _isValid;

		private object _data;

		private DataValidation _dataValidation;

		public object Data
		{
			readonly get
			{
				return this._data;
			}
			set
			{
				this._data = value;
			}
		}

		public bool IsValid
		{
			get
			{
				return this._isValid;
			}
			// The setter ANDs with the current flag, so once a result is false, assigning true
			// does not make it valid again.
			set
			{
				this._isValid = this._isValid & value;
			}
		}

		public DataValidation DataValidation
		{
			readonly get
			{
				return this._dataValidation;
			}
			internal set
			{
				this._dataValidation = value;
			}
		}

		static DataValidationExecutedResult()
		{
			DataValidationExecutedResult.Default._isValid = true;
		}
	}
}
