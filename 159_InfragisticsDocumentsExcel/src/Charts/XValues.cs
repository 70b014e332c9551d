using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Represents the x-values of a <see cref="Series"/>
	/// </summary>
	/// <remarks>
	/// <para class="body">An object of this class ca be assigned to an <see cref="Series"/> object's <see cref="Series.XValues"/> property.</para>
	/// </remarks>
	/// <seealso cref="Series.XValues"/>
	public class XValues : SeriesValuesBase
	{
		/// <summary>
		/// Category levels read when loading. DeSerialize derives _areaWidth from the number of
		/// distinct values.
		/// </summary>
		internal readonly int[] _levels;
		private Series _owner;
		/// <summary>
		/// The number of cells that make up one category. A value above 1 turns the data into
		/// StringArray in VerifyDataType.
		/// </summary>
		internal int _areaWidth = 1;
		/// <summary>
		/// Null until it is set or inferred by RefreshAreaWidth.
		/// </summary>
		internal bool? _plotByRows;
		internal XValuesDataType _dataType;

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="XValues"/> class
		/// </summary>
		/// <param name="values">The <see cref="String"/> representations of the x-values.</param>
		public XValues(IEnumerable values) : base(values)
		{
		}

		internal XValues(XValuesDataType dataType, IEnumerable values, int[] levels) : base(values)
		{
			_dataType = dataType;
			_levels = levels;
		}

		internal XValues(Sheet sheet, SingleTargetFormula formula, XValuesDataType dataType, object[] values, int[] levels)
			: base(sheet, formula, values, false)
		{
			_dataType = dataType;
			_levels = levels;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="XValues"/> class
		/// </summary>
		/// <param name="sheet">The <see cref="Sheet"/> containing the source values.</param>
		/// <param name="formula">The source values</param>
		/// <param name="cellReferenceMode">The interpretation mode (a1 / relative / offset) of the supplied source values.</param>
		public XValues(Sheet sheet, String formula, CellReferenceMode? cellReferenceMode = null)
			: base(sheet, formula, cellReferenceMode)
		{
		}

		internal XValues(Sheet sheet, bool plotByRows, XValuesDataType dataType, String formula, CellReferenceMode? cellReferenceMode = null)
			: base(sheet, formula, cellReferenceMode)
		{
			_dataType = dataType;
			_plotByRows = plotByRows;
		}

		#endregion // Constructors

		#region Base class overrides

		// Reset the area width after a formula change
		/// <summary>
		/// Overidden.
		/// </summary>
		internal override void OnFormulaChanged()
		{
			base.OnFormulaChanged();

			// A changed range may have a different width, so the category width is computed again.
			this.RefreshAreaWidth();
		}

		#endregion // Base class overrides

		#region Internal Methods

		internal override SeriesValuesType ValuesType
		{
			get { return this._dataType == XValuesDataType.Number ? SeriesValuesType.Numeric : SeriesValuesType.String; }
		}

		internal bool CreatedInternally { get; set; }
		#endregion // Internal Methods

		#region Public Methods

		/// <summary>
		/// Returns an object array containing the <see cref="XValues"/>
		/// </summary>
		/// <returns>An array of string values or, if the <see cref="DataType"/> is <b>StringArray</b>, an array of space-delimited string values.</returns>
		public override object[] GetValues()
		{
			// Multi-level categories are returned as one space-joined string per category. For
			// example, the parts "East" and "Q1" give "East Q1".
			if (this._dataType != XValuesDataType.StringArray)
				return base.GetValues();

			var xVals = this.GetXValues();

			// cache the string builder
			List<object> values = new List<object>();
			StringBuilder sb = new StringBuilder();
			char separator = ' ';

			// build up one string per XValue where hte string array value is joined with a ' '
			foreach (var xVal in xVals.Values)
			{
				sb.Clear();

				for (int j = 0; j < xVal.StringArrayValue.Length; j++)
				{
					if (j > 0)
						sb.Append(separator);

					sb.Append(xVal.StringArrayValue[j]);
				}

				values.Add(sb.ToString());
			}

			return values.ToArray();
		}
		#endregion // Public Methods		
	
		#region Internal Methods

		internal object[] GetValuesFlat()
		{
			return base.GetValues();
		}

		/// <summary>
		/// A width above 1 forces StringArray, whatever the declared type is.
		/// </summary>
		private void VerifyDataType()
		{
			if (this._areaWidth > 1)
				this._dataType = XValuesDataType.StringArray;
		}

		internal static XValues DeSerialize(Sheet sheet, SingleTargetFormula formula, object[] serializedValues, int[] levels, XValuesDataType dataType)
		{
			Infragistics.Documents.Core.Utilities.VerifyNotNull(sheet, nameof(sheet));

			int areaWidth = 1;

			// For example, levels {0, 0, 1} give an area width of 2. With fewer than two levels
			// the width stays 1.
			if (levels != null && levels.Length > 1)
			{
				// The areaWidth is equal to the number of unique levels
				HashSet<int> uniqueLevels = new HashSet<int>();

				foreach (int level in levels)
				{
					if (uniqueLevels.Contains(level))
						continue;
					else
						uniqueLevels.Add(level);
				}

				areaWidth = uniqueLevels.Count;
			}

			XValues xValues;

			// Returns null when there is no formula and no values, matching the other DeSerialize
			// methods.
			if (formula == null)
			{
				if (serializedValues == null || serializedValues.Length == 0)
					return null;

				xValues = new XValues(dataType, serializedValues, levels);
			}
			else
				xValues = new XValues(sheet, formula, dataType, serializedValues, levels);

			xValues._areaWidth = areaWidth;
			// This is set again after construction in case the constructor changed it.
			xValues._dataType = dataType;
			return xValues;
		}

		internal GetXValuesResult GetXValues()
		{
			// Runs first, so the switch below sees the type forced by the current area width.
			this.VerifyDataType();

			object[] values = base.GetValues();

			switch (this._dataType)
			{
				default:
					return XValues.GetXValues_String(values);

				case XValuesDataType.StringArray:
					return XValues.GetXValues_StringArray(values, _areaWidth);

				case XValuesDataType.Number:
					return XValues.GetXValues_Number(values);
			}
		}

		private static GetXValuesResult GetXValues_Number(object[] values)
		{
			List<XValue> xValues = new List<XValue>(values.Length);

			// A value that cannot be converted becomes 0 instead of throwing.
			for (int i = 0; i < values.Length; i++)
			{
				object value = values[i];

				double number = 0;

				try
				{
					number = System.Convert.ToDouble(value);
				}
				catch
				{
					// ignore
				}

				xValues.Add(new XValue() { Index = i, Number = number, StringValue = null, StringArrayValue = null });
			}

			return new GetXValuesResult(xValues, XValuesDataType.Number);
		}

		private static GetXValuesResult GetXValues_String(object[] values)
		{
			List<XValue> xValues = new List<XValue>(values.Length);

			for (int i = 0; i < values.Length; i++)
			{
				object value = values[i];

				string valueStr = value == null ? null : value.ToString();
				// NaN marks a non-numeric category, so XAxisValue falls back to the index.
				xValues.Add(new XValue() { Index = i, Number = double.NaN, StringValue = valueStr, StringArrayValue = null });
			}

			return new GetXValuesResult(xValues, XValuesDataType.String);
		}

		/// <summary>
		/// Cuts the flat values into groups of areaWidth cells, in order. For example, 6 values
		/// with width 2 give 3 categories. A shorter last group is kept.
		/// </summary>
		private static GetXValuesResult GetXValues_StringArray(object[] values, int areaWidth)
		{
			areaWidth = Math.Max(areaWidth, 1);
			List<List<string>> stringParts = new List<List<string>>(values.Length / areaWidth);
			List<string> stringPart = null;
			int areaWidthCounter = 0;

			for (int i = 0; i < values.Length; i++)
			{
				if (areaWidthCounter == areaWidth)
					areaWidthCounter = 0;

				if (areaWidthCounter == 0)
				{
					stringPart = new List<string>();
					stringParts.Add(stringPart);
				}

				// A null cell becomes an empty part, so the number of parts in each group stays
				// equal to areaWidth.
				string newPart = values[i] == null ? string.Empty : values[i].ToString();
				stringPart.Add(newPart);
				areaWidthCounter++;
			}

			List<XValue> xValues = new List<XValue>(values.Length);
			for (int i = 0; i < stringParts.Count; i++)
			{
				string[] stringPartArr = stringParts[i].ToArray();
				xValues.Add(new XValue() { Index = i, Number = double.NaN, StringValue = null, StringArrayValue = stringPartArr });
			}

			return new GetXValuesResult(xValues, XValuesDataType.StringArray);
		}

		internal void InitializeOwner(Series owner)
		{
			_owner = owner;
		}
		internal Series Owner
		{
			get { return _owner; }
		}
		#endregion // Internal Methods

		#region Private Instance Methods
		/// <summary>
		/// Finds out how many cells make up one category, using the range's shape when the formula
		/// is a single area.
		/// </summary>
		internal void RefreshAreaWidth()
		{
			if (this._formula != null)
			{
				int valueSize = 0;

				// If we don't have a plotted by rows value then defer to the number of y-values
				// to determine whether its a single or horiz range 
				if (this._plotByRows == null && this._owner != null)
				{
					var seriesValues = this._owner.Values;

					if (seriesValues != null)
					{
						var values = seriesValues.GetValues();
						valueSize = values != null ? values.Length : 0;
					}
				}

				if (this._plotByRows != null || valueSize > 0)
				{
					if (_formula.PostfixTokenList != null
						&& _formula.PostfixTokenList.Length == 1
						)
					{
						Area3DToken token = _formula.PostfixTokenList[0] as Area3DToken;
						if (token != null)
						{
							// determine our area width
							CellAddressRange addressRange = token.CellAddressRange;
							int height = 1 + addressRange.BottomRightCellAddress.Row - addressRange.TopLeftCellAddress.Row;
							int width = 1 + addressRange.BottomRightCellAddress.Column - addressRange.TopLeftCellAddress.Column;

							if (_plotByRows == null)
							{
								// Plot by rows when the area width matches the number of y-values
								this._plotByRows = width == valueSize;
							}

							this._areaWidth = _plotByRows.Value ? height : width;
						}
						else
							this._areaWidth = 1;
					}
				}
			}

			// Called on every path, including when there is no formula.
			this.VerifyDataType();
		}
		#endregion // Private Instance Methods

	}
}
