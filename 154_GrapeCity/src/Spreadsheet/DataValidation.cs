/*
 * Holds the user-facing settings of one data validation rule: alert and prompt text, alert style,
 * IME mode and four flags packed into one int. These sit on top of the ConditionalObject base,
 * which holds the ranges and validator items. The flag properties set and clear bits of
 * _boolProps, and InCellDropdown is stored inverted. Importing from OpenXml builds a
 * BuiltInDataValidation over the same range collection and lets it read the XML. Equality compares
 * the settings and then the items by position, and cloning copies the settings onto an instance
 * made by the overridable CreateInstance.
 */
namespace GrapeCity.Spreadsheet
{
	using GrapeCity.CalcEngine;
	using GrapeCity.Spreadsheet.Conditional;
	using GrapeCity.Spreadsheet.IO.OpenXml;
	using GrapeCity.Spreadsheet.UI;
	using System;
	using System.ComponentModel;
	using System.Xml;

	/// <remarks>
	/// Represents the data validation settings of a cell in the worksheet.
	/// </remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DataValidation : ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.ConditionalObject, IEquatable<DataValidation>,
		IOpenXml<DataValidation>
	{
		/// <summary>
		/// Bit flags for _boolProps; each flag property owns one bit, so the values must stay
		/// distinct powers of two.
		/// </summary>
		internal const int SHOW_ERROR_MESSAGE = 1;
		internal const int SHOW_INPUT_MESSAGE = 2;
		/// <summary>
		/// Aliases the error-message bit only.
		/// </summary>
		internal const int FILTERING_MASK = SHOW_ERROR_MESSAGE;
		internal const int ALLOW_BLANK = 4;
		internal const int HIDE_DROP_DOWN = 8;

		internal string _errorMessage;
		internal string _errorTitle;
		internal string _promptMessage;
		internal string _promptTitle;
		internal DataValidationErrorStyle _errorStyle;
		internal ImeMode _imeMode;
		/// <summary>
		/// The packed flags; zero means no error alert, no input prompt, blanks not ignored and the
		/// dropdown shown.
		/// </summary>
		internal int _boolProps;

		public static readonly object Null;

		internal sealed override GrapeCity.Spreadsheet.UI.ActionCategory InvalidateCategory
		{
			get
			{
				return GrapeCity.Spreadsheet.UI.ActionCategory.DataValidation;
			}
		}

		public bool IgnoreBlank
		{
			get
			{
				return (this._boolProps & ALLOW_BLANK) != 0;
			}

			set
			{
				if (value)
					this._boolProps = this._boolProps | ALLOW_BLANK;
				else
					this._boolProps = this._boolProps & ~ALLOW_BLANK;
			}
		}

		/// <summary>
		/// Stored inverted: a clear HIDE_DROP_DOWN bit means the dropdown is shown, so a fresh
		/// instance with zero flags reports true.
		/// </summary>
		public bool InCellDropdown
		{
			get
			{
				return (this._boolProps & HIDE_DROP_DOWN) == 0;
			}

			set
			{
				if (value)
					this._boolProps = this._boolProps & ~HIDE_DROP_DOWN;
				else
					this._boolProps = this._boolProps | HIDE_DROP_DOWN;
			}
		}

		public bool ShowError
		{
			get
			{
				return (this._boolProps & SHOW_ERROR_MESSAGE) != 0;
			}

			set
			{
				if (value)
					this._boolProps = this._boolProps | SHOW_ERROR_MESSAGE;
				else
					this._boolProps = this._boolProps & ~SHOW_ERROR_MESSAGE;
			}
		}

		public bool ShowInput
		{
			get
			{
				return (this._boolProps & SHOW_INPUT_MESSAGE) != 0;
			}

			set
			{
				if (value)
					this._boolProps = this._boolProps | SHOW_INPUT_MESSAGE;
				else
					this._boolProps = this._boolProps & ~SHOW_INPUT_MESSAGE;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return this._errorMessage;
			}

			set
			{
				this._errorMessage = value;
			}
		}

		public DataValidationErrorStyle AlertStyle
		{
			get
			{
				return this._errorStyle;
			}

			set
			{
				this._errorStyle = value;
			}
		}

		public string ErrorTitle
		{
			get
			{
				return this._errorTitle;
			}

			set
			{
				this._errorTitle = value;
			}
		}

		public ImeMode IMEMode
		{
			get
			{
				return this._imeMode;
			}

			set
			{
				this._imeMode = value;
			}
		}

		public string InputMessage
		{
			get
			{
				return this._promptMessage;
			}

			set
			{
				this._promptMessage = value;
			}
		}

		public string InputTitle
		{
			get
			{
				return this._promptTitle;
			}

			set
			{
				this._promptTitle = value;
			}
		}

		internal DataValidation(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> dataValidations)
			: base(dataValidations)
		{
		}

		internal DataValidation()
		{
		}

		/// <summary>
		/// Null is fixed here to PrimitiveValue.EMPTY.
		/// </summary>
		static DataValidation()
		{
			DataValidation.Null = PrimitiveValue.EMPTY;
		}

		internal virtual bool ContainsOtherSheetReference()
		{
			return false;
		}

		public virtual DataValidationSuggestionList GetSuggestionList(int row, int column)
		{
			return null;
		}

		/// <summary>
		/// Asks for suggestions at the row and column of the first reference in _refs, so at least
		/// one reference must exist.
		/// </summary>
		public DataValidationSuggestionList GetSuggestionList()
		{
			Reference reference = this._refs[0];
			return this.GetSuggestionList(reference.Row, reference.Column);
		}

		bool IOpenXml<DataValidation>.CanExport(ExportContext context)
		{
			return false;
		}

		void IOpenXml<DataValidation>.Export(XmlWriter writer, ExportContext context)
		{
		}

		/// <summary>
		/// The reader is passed to a new BuiltInDataValidation that shares this object's range
		/// collection; the returned object, not this one, holds the imported settings.
		/// </summary>
		DataValidation IOpenXml<DataValidation>.Import(XmlReader reader, ImportContext context)
		{
			BuiltInDataValidation builtInDataValidation = new BuiltInDataValidation(this._rangeItems);
			builtInDataValidation.Import(reader);
			return builtInDataValidation;
		}

		bool IOpenXml<DataValidation>.CanImport()
		{
			return true;
		}

		internal override PrimitiveValue GetValueInternal(ref MatchData SplitableObjectMatchData, int valueIndex)
		{
			return null;
		}

		internal virtual bool ContainsRelativeExpressions()
		{
			return true;
		}

		/// <summary>
		/// Checks the item count and every setting first, then compares the items pairwise by
		/// position, so the same validators in a different order are unequal; other is dereferenced
		/// and must not be null, and the strings are compared by value.
		/// </summary>
		public virtual bool Equals(DataValidation other)
		{
			int num = this._itemLength;
			if (num != other._itemLength || this._errorStyle != other._errorStyle || this._boolProps != other._boolProps || this._imeMode != other._imeMode || this._errorMessage != other._errorMessage || this._errorTitle != other._errorTitle || this._promptMessage != other._promptMessage || this._promptTitle != other._promptTitle)
			{
				return false;
			}
			DataValidator[] value = this._items;
			DataValidator[] array3 = other._items;
			for (int i = 0; i < num; i = i + 1)
			{
				if (!value[i].Equals((object)array3[i]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Overrides return the derived type, which lets CloneInstance keep the runtime type of the
		/// original.
		/// </summary>
		internal virtual DataValidation CreateInstance()
		{
			return new DataValidation();
		}

		/// <summary>
		/// The parameters are not used at this level; only the seven setting fields are copied onto
		/// the instance from CreateInstance, and derived state is left to overrides.
		/// </summary>
		internal override DataValidation CloneInstance(ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult> conditionalObjects, FormulaEngine originEngine, FormulaEngine targetEngine)
		{
			DataValidation clone = this.CreateInstance();
			clone._errorMessage = this._errorMessage;
			clone._errorTitle = this._errorTitle;
			clone._errorStyle = this._errorStyle;
			clone._promptMessage = this._promptMessage;
			clone._promptTitle = this._promptTitle;
			clone._imeMode = this._imeMode;
			clone._boolProps = this._boolProps;
			return clone;
		}
	}
}
