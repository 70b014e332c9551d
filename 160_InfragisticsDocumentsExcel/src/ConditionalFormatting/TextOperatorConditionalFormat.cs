/*
 * Tests a cell's text against a configured string without regard to case: begins with, ends with,
 * contains or does not contain. Both settable values go through a static ChangeInfo array, indexed
 * by private IDs, which is built once by CreateChangeInfos. MeetsCriteria lowers the search text
 * with the workbook culture on first use and caches it. DirtyCachedValues clears that cache so the
 * next evaluation lowers the text again.
 */
namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;


	/// <summary>
	/// Represents a text conditional format.
	/// </summary>
	/// <seealso cref="TextOperatorConditionalFormat"/>
	/// <seealso cref="IConditionalFormatCollection.AddTextOperatorFormat(ICollection{WorksheetRegion}, String, FormatConditionTextOperator)" />
	public sealed class TextOperatorConditionalFormat : ConditionalFormatBase
	{
		#region Memvar
		internal const string TextPropertyName = "Text";
		internal const string TextOperatorPropertyName = "TextOperator";

		/// <summary>
		/// Slot indexes into _ChangeInfos; NextID is the slot count and sizes the array.
		/// </summary>
		private const int TextID = 0;
		private const int TextOperatorID = 1;
		private const int NextID = 2;

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		string _text;

		/// <summary>
		/// Culture-lowered copy of _text, built lazily by MeetsCriteria; null means it must be
		/// recomputed.
		/// </summary>
		string _textLowered;

		Infragistics.Documents.Excel.ConditionalFormatting.FormatConditionTextOperator _textOperator;
		#endregion Memvar

		#region Constructor

		/// <summary>
		/// Used only by CreateInstance; InitializeFrom fills the fields afterwards.
		/// </summary>
		private TextOperatorConditionalFormat()
		{
		}

		internal TextOperatorConditionalFormat
		(
			IList<WorksheetRegion> regions,
			string text = default(string),
			FormatConditionTextOperator textOperator = FormatConditionTextOperator.Contains
		)
			: base(regions, FormatConditionType.TextString)
		{

			this._text = text;
			this._textOperator = textOperator;
		}
		#endregion //Constructor

		#region Base class overrides

		#region TestsNumbers
		/// <summary>
		/// Only string cell values are meaningful to this rule; numbers are not tested.
		/// </summary>
		internal override bool TestsNumbers
		{
			get { return false; }
		} 
		#endregion	// TestsNumbers

		#region TestsStrings
		internal override bool TestsStrings
		{
			get { return true; }
		} 
		#endregion	// TestsStrings

		#region CreateInstance
		internal override ConditionBase CreateInstance()
		{
			return new TextOperatorConditionalFormat();
		} 
		#endregion	// CreateInstance

		#region DirtyCachedValues
		internal override void DirtyCachedValues()
		{
			base.DirtyCachedValues();
			this._textLowered = null;
		} 
		#endregion	// DirtyCachedValues

		#region InitializeFrom
		internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
		{
			base.InitializeFrom(source, keepSourceFormatting);

			TextOperatorConditionalFormat debc = source as TextOperatorConditionalFormat;
			Debug.Assert(debc != null, "source TextOperatorConditionalFormat is null!");

			// _textLowered is not copied; the new instance lowers the text itself on its first
			// evaluation.
			this._text = debc._text;
			this._textOperator = debc._textOperator;
		}
		#endregion	// InitializeFrom

		#region MeetsCriteria
		internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.RefBase cellRef)
		{
			string cellText = cellValue as string;
			bool matches = false;

			// With null or empty text, matches stays false, so every cell is NoMatch under every
			// operator, DoesNotContain included.
			if (!String.IsNullOrEmpty(this._text))
			{
				// A non-string value, or text shorter than the search text, cannot contain it, so
				// only DoesNotContain matches. For example, text "abc" against the number 42 gives
				// cellText null, so DoesNotContain yields Match.
				if (cellText == null ||
					cellText.Length < this._text.Length)
				{
					matches = this._textOperator == FormatConditionTextOperator.DoesNotContain;
				}
				else
				{
					var culture = this.Workbook.CultureResolved;

					if (this._textLowered == null)
						this._textLowered = this._text.ToLower(culture);

					string lowerCellText = cellText.ToLower(culture);

					switch (this._textOperator)
					{
						case FormatConditionTextOperator.BeginsWith:
							// The length check above keeps both Substring calls in range. For
							// example, with text "ab" and cell "XABC", BeginsWith compares "xa"
							// with "ab" and fails. EndsWith starts at 4 - 2 = 2, compares "bc"
							// with "ab", and also fails.
							matches = lowerCellText.Substring(0, this._text.Length) == this._textLowered;
							break;
						case FormatConditionTextOperator.EndsWith:
							matches = lowerCellText.Substring(cellText.Length - this._text.Length, this._text.Length) == this._textLowered;
							break;
						case FormatConditionTextOperator.Contains:
							matches = lowerCellText.Contains(this._textLowered);
							break;
						case FormatConditionTextOperator.DoesNotContain:
							matches = !lowerCellText.Contains(this._textLowered);
							break;
					}
				}
			}

			if (!matches)
				return ConditionMatchResult.NoMatch;

			return ConditionMatchResult.Match;
		}
		#endregion //MeetsCriteria
		#endregion Base class overrides

		#region Properties

		#region Text

		/// <summary>
		///  Returns or sets the conditional text to look for.
		/// </summary>
		public string Text
		{
			// set text
			set
			{
				// Equal values are ignored; a changed value is stored through the Text ChangeInfo
				// entry rather than assigned directly.
				if (value != this._text)
					_ChangeInfos[TextID].UpdateField(this, ref this._text, value);
			}

			// get text
			get
			{
				return this._text;
			}
		}
		#endregion //Text

		#region TextOperator

		/// <summary>
		/// Returns or sets the operator to use when comparing cell text to the conditional text.
		/// </summary>
		public FormatConditionTextOperator TextOperator
		{
			// set text operator
			set
			{
				if (value != this._textOperator)
					_ChangeInfos[TextOperatorID].UpdateField(this, ref this._textOperator, value);
			}

			// get text operator
			get
			{
				return this._textOperator;
			}
		}
		#endregion // TextOperator

		#endregion // Properties

		#region CreateChangeInfo<TValue>
		/// <summary>
		/// Each entry is tagged as a ConditionalFormat change, is undoable by default and requires
		/// the FormatCells worksheet permission.
		/// </summary>
		private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<TextOperatorConditionalFormat, TValue> getter,
			Action<TextOperatorConditionalFormat, TValue> setter, Action<TextOperatorConditionalFormat, TValue> setterCore = null,
			bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<TextOperatorConditionalFormat, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired);
		} 
		#endregion	// CreateChangeInfo<TValue>

		#region CreateChangeInfos
		/// <summary>
		/// The setter lambdas call back into the public properties, so their equality checks also
		/// apply when a change is replayed.
		/// </summary>
		private static ChangeInfo[] CreateChangeInfos()
		{
			ChangeInfo[] retVal = new ChangeInfo[NextID];

			ChangeInfo.PopulateArray(retVal, (int)TextID,
				CreateChangeInfo<string>(TextPropertyName, d => d.Text,
														(d, v) => d.Text = v)
				);

			ChangeInfo.PopulateArray(retVal, (int)TextOperatorID,
				CreateChangeInfo<FormatConditionTextOperator>(TextOperatorPropertyName, d => d.TextOperator,
														(d, v) => d.TextOperator = v)
				);

			return retVal;
		} 
		#endregion	// CreateChangeInfos
	}
}
