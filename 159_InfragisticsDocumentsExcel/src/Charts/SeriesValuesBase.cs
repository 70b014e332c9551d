/*
 * Holds a series' point values either as a fixed array or as a single-target formula evaluated
 * against a sheet, and turns formula results into numbers or strings on request. Whenever the
 * formula is set, it is anchored to a temporary reference at cell (0,0) of the sheet. GetValues
 * uses the formula whenever both a sheet and a formula exist, and falls back to the stored array
 * otherwise. When worksheet cells shift, OnShift updates the formula, reports inserted or removed
 * point ranges to the owner's data points, and passes the old formula text to a callback;
 * UndoShift can later restore it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.ConditionalFormatting;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Represents the point values of a <see cref="Series"/>
	/// </summary>
	/// <remarks>
	/// <para class="body">An object of this class ca be assigned to an <see cref="Series"/> object's <see cref="Series.Values"/> property.</para>
	/// </remarks>
	/// <seealso cref="Series.Values"/>
	public abstract class SeriesValuesBase
	{
		#region Constants
		/// <summary>
		/// Handed by GetValues to GetCellValues, and from there to GetArguments as its
		/// skip-hidden-cells flag.
		/// </summary>
		internal const bool SkipHiddenCells = true;
		#endregion // Constants

		#region Members
		/// <summary>
		/// Literal values set by SetValuesArray. They are only read when the sheet or the formula
		/// is null.
		/// </summary>
		internal Object[] _values;
		internal Sheet _sheet;
		/// <summary>
		/// Together with _sheet, this selects the formula path in GetValues. If either is null,
		/// _values is used instead.
		/// </summary>
		internal SingleTargetFormula _formula;
		internal String _originalString;
		#endregion // Members

		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="SeriesValues"/> class
		/// </summary>
		/// <param name="values">The point values of the <see cref="Series"/></param>
		public SeriesValuesBase(IEnumerable values)
		{
			Infragistics.Documents.Core.Utilities.VerifyNotNull(values, "values");

			// The sequence is enumerated once into an array. An ArgumentException is thrown unless
			// every element is a string, null or IConvertible.
			this.SetValuesArray(values);
		}

		/// <summary>
		/// Creates a new instance of the <see cref="SeriesValues"/> class
		/// </summary>
		/// <param name="sheet">The <see cref="Sheet"/> containing the source values.</param>
		/// <param name="formula">The source values</param>
		/// <param name="cellReferenceMode">The interpretation mode (a1 / relative / offset) of the supplied source values.</param>
		protected SeriesValuesBase(Sheet sheet, String formula, CellReferenceMode? cellReferenceMode = null)
		{
			Infragistics.Documents.Core.Utilities.VerifyNotNull(sheet, "sheet");
			Infragistics.Documents.Core.Utilities.VerifyNotNull(formula, "sourceRange");

			_sheet = sheet;
			// A formula without a leading '=' gets one before it is parsed.
			this.SetFormula(formula, cellReferenceMode);
		}

		internal SeriesValuesBase(Sheet sheet, SingleTargetFormula formula, Object[] values, bool dummy)
		{
			Infragistics.Documents.Core.Utilities.VerifyNotNull(sheet, nameof(sheet));

			_sheet = sheet;
			_formula = formula;
			// The formula arrives already parsed, so it only needs its target set. A null formula
			// is accepted and leaves the object array-only.
			this.SetFormulaTargetReference();

			// A null or empty array leaves _values null, so GetValues returns null rather than an
			// empty array when there is no formula.
			if (values != null && values.Length > 0)
				this.SetValuesArray(values);
		}
		#endregion // Constructors

		#region Methods

		#region Public

		/// <summary>
		/// Gets the point values of the <see cref="Series"/>.
		/// </summary>
		/// <returns>The values.</returns>
		public virtual object[] GetValues()
		{
			if (_sheet != null && _formula != null)
			{
				// Get the current value from the formula
				Func<IList<ExcelCalcValue>, object[]> cellValueGetter;

				// ValuesType picks the converter: string-typed values go through GetStringValue,
				// and all others through GetNumericValue.
				if (this.ValuesType == SeriesValuesType.String)
				{
					cellValueGetter = argsList =>
					{
						object[] newArr = new object[argsList.Count];
						for (int i = 0; i < newArr.Length; i++)
						{
							newArr[i] = GetStringValue(argsList[i]);
						}
						return newArr;
					};
				}
				else
				{
					cellValueGetter = argsList =>
					{
						object[] newArr = new object[argsList.Count];
						for (int i = 0; i < newArr.Length; i++)
						{
							newArr[i] = GetNumericValue(argsList[i]);
						}
						return newArr;
					};
				}

				// If the formula evaluates to an error, the result is an empty array, not null.
				var items = SeriesValuesBase.GetCellValues(_formula, _sheet, SeriesValuesBase.SkipHiddenCells, cellValueGetter);

				return items;
			}

			if (_values != null && _values.Length > 0)
			{
				// to be consistent with all controls we will return a clone of our internal array
				var retVal = new object[_values.Length];
				_values.CopyTo(retVal, 0);
				return retVal;
			}

			// Reached when there is neither a usable formula nor any stored values.
			return null;
		}
		#endregion // Public
		#endregion // Methods

		#region Internal Methods
		/// <summary>
		/// Numeric by default. Subclasses may override it to switch GetValues to string conversion.
		/// </summary>
		internal virtual SeriesValuesType ValuesType { get { return SeriesValuesType.Numeric; } }

		/// <summary>
		/// Called after OnShift or UndoShift has changed the formula. It does nothing here.
		/// </summary>
		internal virtual void OnFormulaChanged()
		{

		}

		/// <summary>
		/// Evaluates the formula as if from cell (0,0) of the sheet, flattens the result into a
		/// list of ExcelCalcValue arguments, and lets getValues convert that list into the returned
		/// array.
		/// </summary>
		internal static T[] GetCellValues<T>(SingleTargetFormula formula, Sheet sheet, bool skipHiddenCells, Func<IList<ExcelCalcValue>, T[]> getValues)
		{
			bool valueInUse = false;
			TempCellCalcReference tempCellCalcReference =
				new Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.TempCellCalcReference(valueInUse, sheet, new WorksheetCellAddress(0, 0));

			ExcelCalcValue calcValue = formula.EvaluateHelper(sheet.Workbook, tempCellCalcReference, false);

			if (calcValue.IsError)
				return new T[0];

			// Convert the result into an argument list
			List<ExcelCalcValue> argsList = CalcFunctionUtilities.GetValueList(10);

			ExcelCalcFunction.GetArguments(argsList, calcValue, false, skipHiddenCells, true);

			var items = getValues(argsList);

			// This runs only after getValues has copied the arguments into its own array, so the
			// returned items do not depend on the list.
			CalcFunctionUtilities.CacheValueList(argsList);

			return items;
		}

		/// <summary>
		/// References are followed to their value. Null and #N/A give null (a missing point), other
		/// errors and strings give 0, and booleans give 1 or 0. Anything else is converted to a
		/// double. For example, a cell holding "abc" yields 0, while #N/A yields null.
		/// </summary>
		internal static object GetNumericValue(ExcelCalcValue v)
		{
			if (v.IsReference)
				return GetNumericValue(v.ToReference().Value);
			else if (v.IsNull)
				return null;
			else if (v.IsError)
			{
				// NA means a missing value
				if (v.ToErrorValue().Code == ExcelCalcErrorCode.NA)
					return null;
				else
					return 0;
			}
			else if (v.IsString)
				return 0;
			else if (v.IsBoolean)
				return v.ToBoolean() ? 1 : 0;
			else
			{
				double val;

				if (v.ToDouble(out val))
					return val;
			}

			return null;
		}

		internal static string GetStringValue(ExcelCalcValue v)
		{
			// A reference to a worksheet cell returns that cell's displayed text, formatted
			// without regard to column width. Other values use ToString, and null gives an empty
			// string.
			if (v.IsReference &&
				v.ToReference() is CellCalcReferenceBase reference &&
				reference.Row is WorksheetRow row)
				return row.GetCellText(reference.ColumnIndex, TextFormatMode.IgnoreCellWidth);

			if (v.IsNull)
				return String.Empty;
			else
				return v.ToString();
		}

		/// <summary>
		/// Returns false when there is no formula. Otherwise it returns true if the formula
		/// references any cell of the region on that worksheet.
		/// </summary>
		internal bool IsReferencingAnythingInRegionImpl(Worksheet ws, WorksheetRegionAddress region)
		{
			return _formula != null && _formula.IsReferencingAnythingInRegion(ws.Workbook, ws, region);
		}
		#endregion // Internal Methods

		#region Private Methods

		/// <summary>
		/// Adds '=' when it is missing, so "Sheet1!C3" becomes "=Sheet1!C3". It then parses the
		/// text and anchors the result.
		/// </summary>
		private void SetFormula(String formula, CellReferenceMode? cellReferenceMode)
		{
			// Setting 
			// E.g: 'Sheet1' !C3 
			if (formula != null && formula.Length > 0 && formula[0] != '=')
				formula = "=" + formula;

			_formula = ConditionalFormatting.ConditionBase.ParseSingleTargetFormula(formula, _sheet.Workbook, cellReferenceMode, FormulaType.Normal);

			this.SetFormulaTargetReference();
		}

		/// <summary>
		/// Does nothing when the formula is null.
		/// </summary>
		private void SetFormulaTargetReference()
		{
			if (_formula != null)
			{
				Excel.FormulaUtilities.CalcEngine.TempCellCalcReference tempCellCalcReference = new Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.TempCellCalcReference(
					true, _sheet, new WorksheetCellAddress(0, 0));

				_formula.SetTargetReference(tempCellCalcReference, _sheet.Workbook, false);
			}
		}

		private void SetValuesArray(IEnumerable values)
		{
			List<Object> list = new List<object>();
			foreach (object val in values)
				list.Add(val);
			Object[] vals = list.ToArray();

			// goodArray starts false and becomes true only after an element passes the check. An
			// empty sequence is therefore also rejected with ArgumentException.
			bool goodArray = false;
			for (int i = 0; i < vals.Length; i++)
			{
				Object val = vals[i];
				if (!(val is String || val == null || val is IConvertible))
				{
					goodArray = false;
					break;
				}
				goodArray = true;
			}
			if (!goodArray)
				throw new ArgumentException(Utilities.GetString("LE_ArgumentException_InvalidSeriesValues"));

			_values = vals;
		}

		#endregion // Private Methods

		#region Shift
		internal void OnShift(Series owner, int propID, Action<IChartObject, Object> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			if (_formula == null || _sheet == null)
				return;

			// A negative shift amount means cells were removed.
			bool isRemove = shiftOperation.ShiftAmount < 0;
			List<Tuple<bool, int, int>> indexChanges = null;
			int totalPoints = 0;

			// Only this propID computes point index changes. Any other propID just rewrites the
			// formula.
			if (propID == 31)
			{
				// We should inform the series points (via the Data collection) that they 
				// are being removed
				WorksheetRegionAddress? intersectionRemoved = null;
				WorksheetRegionAddress? intersectionInserted = null;

				// Only one of removal or insertion is considered, and only when the formula
				// references the affected region.
				if (isRemove && shiftOperation.DeletedRegionAddress != null && this._formula.IsReferencingAnythingInRegion(this._sheet.Workbook, shiftOperation.Worksheet, shiftOperation.DeletedRegionAddress.Value))
					intersectionRemoved = shiftOperation.DeletedRegionAddress;
				else if (shiftOperation.InsertedRegionAddress != null && this._formula.IsReferencingAnythingInRegion(this._sheet.Workbook, shiftOperation.Worksheet, shiftOperation.InsertedRegionAddress.Value))
					intersectionInserted = shiftOperation.InsertedRegionAddress;

				if (intersectionRemoved != null || intersectionInserted != null)
				{
					// get the regions for our reference
					var referencedRegions = this._formula.GetAllReferencedRegions(this._sheet.Workbook, shiftOperation.Worksheet);

					// With no referenced regions the loop body never runs, so the null
					// indexChanges is not touched.
					if (referencedRegions.Length > 0)
						indexChanges = new List<Tuple<bool, int, int>>();

					// This is the number of points in earlier regions, so change indexes count
					// across the whole flattened formula. For example, regions A1:A5 and C1:C3 get
					// offsets 0 and 5, and totalPoints ends at 8.
					int formulaOffset = 0;

					// Each referencedRegion should be a column or row
					foreach (WorksheetRegionAddress region in referencedRegions)
					{
						// A one-column region is indexed by row. Any other region is indexed by
						// column.
						bool isVertical = region.Width == 1;
						int rgnIndexBegin = isVertical ? region.FirstRowIndex : region.FirstColumnIndex;

						if (isRemove)
						{
							var deletedIntersection = intersectionRemoved != null
								? WorksheetRegionAddress.Intersection(region, intersectionRemoved.Value)
								: null;

							if (deletedIntersection != null)
							{
								indexChanges.Add(CalculateChangeRange(true, formulaOffset, region, isVertical, deletedIntersection));
							}
						}
						else
						{
							var insertedIntersection = intersectionInserted != null
								? WorksheetRegionAddress.Intersection(region, intersectionInserted.Value)
								: null;

							// previously after the insert the inserted region was moved to be after
							// the region
							if (insertedIntersection != null)
							{
								int iFirst = isVertical
									? intersectionInserted.Value.FirstRowIndex
									: intersectionInserted.Value.FirstColumnIndex;

								// Only inserts starting at or after the region's first cell are
								// reported. The intersection is trimmed to ShiftAmount cells from
								// its start. For example, inserting 2 rows whose intersection
								// starts at row index 3 in A1:A10 gives index 3 and count 2.
								if (iFirst >= rgnIndexBegin)
								{
									insertedIntersection = isVertical
										? insertedIntersection.Value.WithLastRowIndex(insertedIntersection.Value.FirstRowIndex + shiftOperation.ShiftAmount - 1)
										: insertedIntersection.Value.WithLastColumnIndex((short)(insertedIntersection.Value.FirstColumnIndex + shiftOperation.ShiftAmount - 1));

									indexChanges.Add(CalculateChangeRange(false, formulaOffset, region, isVertical, insertedIntersection));
								}
							}
						}

						formulaOffset = formulaOffset + (isVertical ? region.Height : region.Width);
					}

					totalPoints = formulaOffset;
				}
			}

			// The pre-shift text is captured in A1 form before OnCellsShifted changes the formula,
			// so the callback receives text that UndoShift can take back.
			string oldFormula = this._formula.ToString(CellReferenceMode.A1, _sheet.Workbook.CultureResolved);
			if (_formula.OnCellsShifted(_sheet, shiftOperation, ReferenceShiftType.MaintainReference))
			{
				if (indexChanges != null && indexChanges.Count >= 0)
				{
					// Point index changes are reported only when OnCellsShifted says the formula
					// changed.
					owner.DataPointCollection.OnSeriesShift(totalPoints, indexChanges, callback);
				}

				OnFormulaChanged();
				callback(owner, Tuple.Create(propID, oldFormula));
			}
		}

		/// <summary>
		/// Returns (isDelete, start index in the flattened formula, count). For example, region
		/// B2:B10 at offset 4 with an intersection B5:B6 gives (isDelete, 7, 2).
		/// </summary>
		private static Tuple<bool, int, int> CalculateChangeRange(bool isDelete, int currentIndex, WorksheetRegionAddress rgnAddr, bool IsVertical, WorksheetRegionAddress? deletedIntersection)
		{
			int pendingRemovesIndex = currentIndex + (IsVertical
				? deletedIntersection.Value.FirstRowIndex - rgnAddr.FirstRowIndex
				: deletedIntersection.Value.FirstColumnIndex - rgnAddr.FirstColumnIndex);

			int pendingRemovesCount = IsVertical
				? deletedIntersection.Value.Height
				: deletedIntersection.Value.Width;

			return Tuple.Create(isDelete, pendingRemovesIndex, pendingRemovesCount);
		}

		/// <summary>
		/// Replaces the formula with A1 text, notifies subclasses, and returns propID with the
		/// replaced formula. This is the same tuple shape OnShift passes to its callback.
		/// </summary>
		internal object UndoShift(int propID, string formula)
		{
			string oldFormula = this._formula.ToString(CellReferenceMode.A1, _sheet.Workbook.CultureResolved);
			this.SetFormula(formula, CellReferenceMode.A1);
			OnFormulaChanged();
			return Tuple.Create(propID, oldFormula);
		}
		#endregion
	}
}
