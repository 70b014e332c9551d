/*
 * Flattens a formula result into an array of doubles. CollectValuesCore switches on the result's
 * value type. Single and multiple references are read cell by cell through CollectValuesFromRange,
 * in-memory arrays are converted element by element, and a lone number or logical becomes a
 * one-element array. Subclasses reach it through OnCollectValues with their own TextAsZero and
 * ShowNaAsEmpty settings, while the public static CollectValues always passes false for
 * text-as-zero. Missing, error and other scalar results return null, and errors are recorded on
 * the context.
 */
using GrapeCity.CalcEngine;
using System;
using System.ComponentModel;
using ValueType = GrapeCity.CalcEngine.ValueType;
namespace GrapeCity.Spreadsheet.Data
{

	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class NumericDataSource : CellRangeDataSource<double>
	{
		/// <summary>
		/// When true, text cells become 0; when false, they take the caller's emptyValue.
		/// </summary>
		private protected abstract bool TextAsZero { get; }

		internal NumericDataSource()
		{
		}

		private protected override bool AcceptVectorOnly
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Defaults to false, so #N/A cells become NaN instead of emptyValue.
		/// </summary>
		private protected virtual bool ShowNaAsEmpty
		{
			get
			{
				return false;
			}
		}

		private protected override double[] OnCollectValues(EvaluationContext context, Value result, double emptyValue, bool skipHiddenCells)
		{
			return NumericDataSource.CollectValuesCore(context, result, emptyValue, skipHiddenCells, TextAsZero, ShowNaAsEmpty);
		}

		/// <summary>
		/// Casts the interfaces to their concrete types, so any other implementation fails the
		/// cast; text is never treated as zero on this path.
		/// </summary>
		public static double[] CollectValues(IEvaluationContext context, IValue result, double emptyValue, bool skipHiddenCells, bool showNaAsEmpty = false)
		{
			return NumericDataSource.CollectValuesCore((EvaluationContext)context, (Value)result, emptyValue, skipHiddenCells, false, showNaAsEmpty);
		}

		static void CollectValuesFromRange(EvaluationContext context, IReferenceSource source, Reference range, ref DynamicArray<double> buffer, double emptyValue, bool skipHiddenCells, bool treatTextsAsZero, bool showNaAsEmpty)
		{
			CellValue cellValue = default(CellValue);
			// Forces calculation of the whole range before any cell is read, so formula cells
			// yield current values.
			source.EnsureCalculated(context, range.Row, range.Column, range.Row2, range.Column2);
			double num;
			IndexBitmap bitSet;
			IndexBitmap columnAxisVisibility;
			int row;
			int row2;
			int column;
			int column2;
			// Hidden cells can be skipped only for a worksheet that has a layout manager;
			// otherwise skipping is switched off so the null bitmaps are never read.
			if (!(source is WorksheetBase))
			{
				skipHiddenCells = false;
				columnAxisVisibility = null;
				bitSet = null;
			}
			else
			{
				LayoutManager layoutManager = (source as WorksheetBase)._layoutManager;
				if (layoutManager == null)
				{
					skipHiddenCells = false;
					columnAxisVisibility = null;
					bitSet = null;
				}
				else
				{
					bitSet = layoutManager.GetRowAxisVisibility();
					columnAxisVisibility = layoutManager.GetColumnAxisVisibility();
				}
			}
			// Value added for text cells: 0 when treatTextsAsZero is set, otherwise emptyValue.
			num = (treatTextsAsZero ? 0.0 : emptyValue);
			row = range.Row;
			row2 = range.Row2;
			column = range.Column;
			column2 = range.Column2;
			for (int i = row; i <= row2; i++)
			{
				// A set bit in the row bitmap skips the whole row when skipHiddenCells is on;
				// columns are checked the same way below.
				if (!(skipHiddenCells && bitSet.Get(i)))
				{
					for (int j = column; j <= column2; j++)
					{
						if (!(skipHiddenCells && columnAxisVisibility.Get(j)))
						{
							source.GetValue(context, i, j, ref cellValue);
							switch (cellValue.Type)
							{
								case ValueType.Error:
									// #N/A yields NaN, or emptyValue when showNaAsEmpty is set;
									// any other error yields 0. For example, cells 5, #N/A,
									// #DIV/0! give [5, NaN, 0].
									if (cellValue._error == CalcError.NotAvailable)
									{
										if (showNaAsEmpty)
										{
											buffer.Add(emptyValue);
										}
										else
										{
											buffer.Add(Double.NaN);
										}
									}
									else
									{
										buffer.Add(0.0);
									}
									continue;
								case ValueType.Number:
									buffer.Add(cellValue.Number);
									break;
								case ValueType.DateTime:
									// Dates become serial numbers, using the context's 1904 date
									// system and compatibility settings.
									buffer.Add(CalcHelper.ToNumber(cellValue.DateTime, context.Date1904, context.ExcelDateTimeCompatible));
									break;
								case ValueType.TimeSpan:
									buffer.Add(CalcHelper.ToNumber(cellValue.TimeSpan));
									break;
								case ValueType.Logical:
									buffer.Add(cellValue.Logical ? 1 : 0);
									break;
								case ValueType.Text:
									buffer.Add(num);
									break;
								case ValueType.Missing:
									buffer.Add(emptyValue);
									break;
								// Other cell types add nothing, so the array can be shorter than
								// the number of cells visited.
								default:
									break;
							}
						}
					}
				}
			}
		}

		static double[] CollectValuesCore(EvaluationContext context, Value result, double emptyValue, bool skipHiddenCells, bool treatTextsAsZero, bool showNaAsEmpty)
		{
			DynamicArray<double> dynamicArray = new DynamicArray<double>(0);
			switch (((PrimitiveValue)result)._valueType)
			{
				case ValueType.Reference:
				case ValueType.UnionReference:
					{
						// Plain and union references share this path and read through the
						// accessible reference.
						Reference range = (Reference)result.GetAccessibleReference(context);
						// Falls back to the context's own source when the result carries none.
						IReferenceSource source = result.ReferenceSource ?? context._contextRefSource;
						NumericDataSource.CollectValuesFromRange(context, source, range, ref dynamicArray, emptyValue, skipHiddenCells, treatTextsAsZero, showNaAsEmpty);
						break;
					}
				case ValueType.MultiReference:
					{
						IReferenceSource source2 = result.ReferenceSource ?? context._contextRefSource;
						int num = 0;
						int referenceCount = result.ReferenceCount;
						// Each sub-reference is appended in order to the same buffer.
						while (num < referenceCount)
						{
							Reference range2 = (Reference)result.GetAccessibleMultiReference(context, num);
							NumericDataSource.CollectValuesFromRange(context, source2, range2, ref dynamicArray, emptyValue, skipHiddenCells, treatTextsAsZero, showNaAsEmpty);
							num++;
						}
						break;
					}
				case ValueType.ValuesArray:
					{
						IValuesArray valuesArray = result.GetValuesArray();
						int rowCount = valuesArray.RowCount;
						int columnCount = valuesArray.ColumnCount;
						for (int i = 0; i < rowCount; i++)
						{
							for (int j = 0; j < columnCount; j++)
							{
								IReadonlyPrimitiveValue readonlyPrimitiveValue = valuesArray[i, j];
								PrimitiveValueType valueType = readonlyPrimitiveValue.ValueType;
								switch (valueType)
								{
									// In arrays, every error becomes NaN, including #N/A whatever
									// showNaAsEmpty says. Types not listed, such as text, fall
									// through to 0.
									case PrimitiveValueType.Error:
										dynamicArray.Add(double.NaN);
										continue;
									case PrimitiveValueType.Number:
										dynamicArray.Add(readonlyPrimitiveValue.GetNumber(context, true));
										continue;
									case PrimitiveValueType.DateTime:
										dynamicArray.Add(CalcHelper.ToNumber(readonlyPrimitiveValue.GetDate(context, true), context.Date1904, context.ExcelDateTimeCompatible));
										continue;
									case PrimitiveValueType.TimeSpan:
										dynamicArray.Add(CalcHelper.ToNumber(readonlyPrimitiveValue.GetTime(context, true)));
										continue;
									case PrimitiveValueType.Logical:
										dynamicArray.Add(readonlyPrimitiveValue.GetLogical(context, true) ? 1 : 0);
										continue;
								}
								dynamicArray.Add(0.0);
							}
						}
						break;
					}
				// A missing value returns null without setting an error.
				case ValueType.Missing:
					return null;
				case ValueType.Number:
					return new double[]
					{
						((PrimitiveValue)result)._number
					};
				// The result's error is copied onto the context and null is returned.
				case ValueType.Error:
					context.Error = ((PrimitiveValue)result)._error;
					return null;
				case ValueType.Logical:
					return new double[]
					{
						((PrimitiveValue)result)._boolean ? 1 : 0
					};
				// Any other scalar type, such as text, sets CalcError.Value and returns null.
				default:
					context.Error = CalcError.Value;
					return null;
			}
			return dynamicArray.ToArray();
		}
	}
}
