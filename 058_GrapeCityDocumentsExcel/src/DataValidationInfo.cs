/*
 * Carries the settings of one data validation rule (type, comparison operator, IME mode, blank
 * handling, dropdown and message switches, error style and the input and error prompt texts) as a
 * value type whose properties just read and write their fields.
 */
namespace GrapeCity.Documents.Excel
{
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Being a struct, it is copied on assignment, so setting a property on a copy leaves the
	/// original unchanged; a default instance has every flag false, every text null and every enum
	/// at its zero value.
	/// </summary>
	internal struct DataValidationInfo
	{
		private ValidationType kind;
		private ValidationOperator2 validationOperator;

		private IMEModeType imeMode;
		private bool ignoreBlank;


		private bool showDropdown;
		private bool showInputMessage;
		private bool showErrorAlert;
		private ErrorStyle errorStyle;
		private string inputTitle;
		private string inputMessage;
		private string errorTitle;
		private string errorMessage;

		public ValidationType Kind
		{
			get
			{
				return kind;
			}
			set
			{
				kind = value;
			}
		}

		public ValidationOperator2 Operator
		{
			get
			{
				return validationOperator;
			}
			set
			{
				validationOperator = value;
			}
		}

		public IMEModeType ImeMode
		{
			get
			{
				return imeMode;
			}
			set
			{
				imeMode = value;
			}
		}

		public bool IgnoreBlank
		{
			get
			{
				return ignoreBlank;
			}
			set
			{
				ignoreBlank = value;
			}
		}

		public bool ShowDropdown
		{
			get
			{
				return showDropdown;
			}
			set
			{
				showDropdown = value;
			}
		}

		public bool ShowInputMessage
		{
			get
			{
				return showInputMessage;
			}
			set
			{
				showInputMessage = value;
			}
		}

		public bool ShowErrorAlert
		{
			get
			{
				return showErrorAlert;
			}
			set
			{
				showErrorAlert = value;
			}
		}

		public ErrorStyle ErrorStyle
		{
			get
			{
				return errorStyle;
			}
			set
			{
				errorStyle = value;
			}
		}

		public string InputTitle
		{
			get
			{
				return inputTitle;
			}
			set
			{
				inputTitle = value;
			}
		}

		public string InputMessage
		{
			get
			{
				return inputMessage;
			}
			set
			{
				inputMessage = value;
			}
		}

		public string ErrorTitle
		{
			get
			{
				return errorTitle;
			}
			set
			{
				errorTitle = value;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return errorMessage;
			}
			set
			{
				errorMessage = value;
			}
		}
	}

}
