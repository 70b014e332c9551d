using System;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Represents the name of <see cref="Series"/>
	/// </summary>
	/// <remarks>
	/// <para class="body">An object of this class ca be assigned to an <see cref="Series"/> object's <see cref="Series.Name"/> property.</para>
	/// </remarks>
	public class SeriesName
	{
		#region Members

		/// <summary>
		/// Holds the plain text when the name is given as a string; it stays null when the name
		/// comes from a formula.
		/// </summary>
		internal readonly String _name;	// May be null if the name is a formula rather than a string

		/// <summary>
		/// Null for a plain-text name. Every formula path checks it together with _formula before
		/// it evaluates anything.
		/// </summary>
		private readonly Sheet _sheet;
		internal SingleTargetFormula _formula;
		/// <summary>
		/// The value stored with the formula when it was loaded. ToString falls back to it when
		/// there is neither a live formula nor a plain-text name.
		/// </summary>
		internal string _originalValue;

		#endregion // Members

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="SeriesName"/> class
		/// </summary>
		/// <param name="name">The value of the name.</param>
		public SeriesName(String name)
		{
			// Any string is accepted, including null and empty. ToString then returns
			// _originalValue instead of an empty name.
			_name = name;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="SeriesName"/> class
		/// </summary>
		/// <param name="sheet">The <see cref="Sheet"/> containing the source values.</param>
		/// <param name="formula">The source values</param>
		/// <param name="cellReferenceMode">The interpretation mode (a1 / relative / offset) of the supplied source values.</param>
		public SeriesName(Sheet sheet, String formula, CellReferenceMode? cellReferenceMode = null)
		{
			// Both arguments are checked first because SetFormula needs _sheet.Workbook to parse
			// the formula.
			Infragistics.Documents.Core.Utilities.VerifyNotNull(sheet, "sheet");
			Infragistics.Documents.Core.Utilities.VerifyNotNull(formula, "formula");

			_sheet = sheet;
			SetFormula(formula, cellReferenceMode);
		}

		/// <summary>
		/// Used when loading. The formula is already parsed, so only its target reference has to be
		/// attached.
		/// </summary>
		private SeriesName(Sheet sheet, SingleTargetFormula formula)
		{
			_sheet = sheet;
			_formula = formula;

			// Anchors the formula to cell (0, 0) of the sheet so relative references have a fixed
			// base. SetFormula does the same after parsing.
			Excel.FormulaUtilities.CalcEngine.TempCellCalcReference tempCellCalcReference = new Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.TempCellCalcReference(true, _sheet, new WorksheetCellAddress(0, 0));
			_formula.SetTargetReference(tempCellCalcReference, _sheet.Workbook, false);
		}

		#endregion // Constructors

		#region Public methods

		/// <summary>
		/// Override <see cref="Object.ToString"/> to return the currently set source value.
		/// </summary>
		/// <returns>The currently set source value.</returns>
		public override String ToString()
		{
			// If a formula was supplied perform calc
			if (this._formula != null && this._sheet != null)
			{
				// Joins the non-empty evaluated cell texts with single spaces. For example, cells
				// "Q1", "" and "2020" give "Q1 2020".
				string[] names = this.GetNames();
				string retVal = "";
				for (int i = 0; i < names.Length; i++)
				{
					if (String.IsNullOrEmpty(names[i]) == false)
					{
						if (retVal.Length > 0)
							retVal += " ";

						retVal += names[i];
					}
				}

				return retVal;
			}

			// Make sure we don't covert a null to a ""
			if (String.IsNullOrEmpty(_name) == false)
				return _name;

			// Reached only when there is no usable formula and the name is null or empty. This
			// keeps a null name from turning into "".
			return this._originalValue;
		}

		#endregion // Public methods

		#region Internal methods

		/// <summary>
		/// Returns null when there is neither a formula nor any text, so an empty name is never
		/// created.
		/// </summary>
		internal static SeriesName DeSerialize(Sheet sheet, SingleTargetFormula formula, String serializedValue)
		{
			Infragistics.Documents.Core.Utilities.VerifyNotNull(sheet, nameof(sheet));

			if (formula == null)
			{
				if (String.IsNullOrEmpty(serializedValue))
					return null;

				return new SeriesName(serializedValue);
			}

			// When a formula is present, the loaded text is kept only as a fallback for ToString.
			var seriesName = new SeriesName(sheet, formula);
			seriesName._originalValue = serializedValue;
			return seriesName;
		}

		/// <summary>
		/// Returns one string per evaluated cell, with hidden cells included. A plain-text name
		/// gives a one-element array.
		/// </summary>
		internal string[] GetNames()
		{
			if (_sheet != null && _formula != null)
			{
				// Get the current value from the formula
				var items = SeriesValuesBase.GetCellValues<String>(
					_formula,
					_sheet,
					false,
					(argsList) =>
					{
						String[] newArr = new String[argsList.Count];
						for (int i = 0; i < newArr.Length; i++)
						{
							newArr[i] = SeriesValuesBase.GetStringValue(argsList[i]);
						}
						return newArr;
					});

				return items;
			}

			// Calling ToString is safe here because its formula branch needs the same
			// _sheet/_formula condition that failed above, so the two methods cannot call each
			// other in a loop.
			string[] returnedValues = new string[] { this.ToString() };
			return returnedValues;
		}
		#endregion // Internal methods

		#region Internal Methods
		internal bool IsReferencingAnythingInRegionImpl(Worksheet ws, WorksheetRegionAddress region)
		{
			return _formula != null && _formula.IsReferencingAnythingInRegion(ws.Workbook, ws, region);
		}
		#endregion //Internal Methods	
	
		#region Shift
		/// <summary>
		/// Moves the formula's references to follow inserted or deleted cells. The callback gets
		/// the old A1 text only when the formula really changed, so the change can be undone.
		/// </summary>
		internal void OnShift(Series owner, int propID, Action<IChartObject, Object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			if (_formula == null || _sheet == null)
				return;

			// The text must be captured before OnCellsShifted changes the formula in place.
			string oldFormula = _formula.ToString(CellReferenceMode.A1, _sheet.Workbook.CultureResolved);			

			if (_formula.OnCellsShifted(_sheet, shiftOperation, ReferenceShiftType.MaintainReference))
				callback(owner, Tuple.Create(propID, oldFormula));
		}
		/// <summary>
		/// Restores a formula saved by OnShift. It returns the current text in the same (propID,
		/// formula) shape, so the undo can itself be undone.
		/// </summary>
		internal object UndoShift(int propID, string formula)
		{
			string oldFormula = _formula.ToString(CellReferenceMode.A1, _sheet.Workbook.CultureResolved);
			this.SetFormula(formula, CellReferenceMode.A1);
			return Tuple.Create(propID, oldFormula);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// A formula without a leading '=' gets one, so "Sheet1!C3" is parsed as "=Sheet1!C3".
		/// </summary>
		private void SetFormula(String formula, CellReferenceMode? cellReferenceMode)
		{
			// Setting 
			// E.g: 'Sheet1' !C3 
			if (formula != null && formula.Length > 0 && formula[0] != '=')
				formula = "=" + formula;

			_formula = ConditionalFormatting.ConditionBase.ParseSingleTargetFormula(formula, _sheet.Workbook, cellReferenceMode, FormulaType.Normal);

			Excel.FormulaUtilities.CalcEngine.TempCellCalcReference tempCellCalcReference = new Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.TempCellCalcReference(
				true, _sheet, new WorksheetCellAddress(0, 0));

			// A newly parsed formula has no target until this call, so it has to be re-anchored
			// every time it is replaced.
			_formula.SetTargetReference(tempCellCalcReference, _sheet.Workbook, false);
		}
		#endregion //Private Methods	
	}
}
