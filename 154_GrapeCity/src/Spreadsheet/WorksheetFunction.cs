using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;
using API = GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// provides the functionality of worksheet functions(Excel function).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class WorksheetFunction
	{
		WorkbookSet _workbookSet;

		internal WorksheetFunction(WorkbookSet workbookSet)
		{
			this._workbookSet = workbookSet;
		}

		/// <summary>
		/// Returns values along a linear trend. Fits a straight line (using the method of least squares) to the array 
		/// the known_ys and known_xs.
		/// </summary>
		/// <param name="knowY">The array or cells of known y-values.</param>
		/// <param name="knowX">An optional array or cells of known x-values.
		/// If this parameter is omitted, it is assumed to be <c>{1,2,3,...}</c> that is the same size as np.known_ys .</param>
		/// <param name="newX">Optional.The new x-values for which you want trend to return corresponsing y-values.</param>
		/// <param name="constant">Optional.a logical value specifying whether to force the constant b to equal 0.</param>
		/// <param name="worksheet">The worksheet for the CalcEngine to use.</param>
		/// <param name="contextRow">The row number to use for evaluation.the range of (#RowCount-1 or smaller number)</param>
		/// <param name="contextColumn">The column number to use for evaluation.the range of (#ColumnCount-1 or smaller number)</param>
		public object Trend(object knowY, object knowX = null, object newX = null, object constant = null,
			IWorksheet worksheet = null, int contextRow = -1, int contextColumn = -1)
		{
			return TrendGrowth(BuiltinFunction.Trend, knowY, knowX, newX, constant, worksheet, contextRow, contextColumn);
		}

		/// <summary>
		/// Calculates predicted exponential growth by using existing data.
		/// </summary>
		/// <param name="knowY">The set of y-values you already know in the relationship <c>y= b*m^x</c>.</param>
		/// <param name="knowX">Optional.The set of x-values you might already know in the relationship <c>y= b*m^x</c>.</param>
		/// <param name="newX">Optional.New x-values for which you want Growth to return corresponselling y-values.</param>
		/// <param name="constant">Optional.A logical value specifying whether to force the constant m to equal 1.</param>
		/// <param name="worksheet">The worksheet for the CalcEngine to use.</param>
		/// <param name="contextRow">The row number to use for evaluation.the range of (#RowCount-1 or smaller number)</param>
		/// <param name="contextColumn">The column number to use for evaluation.the range of (#ColumnCount-1 or smaller number)</param>
		public object Growth(object knowY, object knowX = null, object newX = null, object constant = null,
			IWorksheet worksheet = null, int contextRow = -1, int contextColumn = -1)
		{
			return TrendGrowth(BuiltinFunction.Growth, knowY, knowX, newX, constant, worksheet, contextRow, contextColumn);
		}

		/// <summary>
		/// minArgs 1 keeps known_y in the argument list even when later arguments are omitted.
		/// </summary>
		object TrendGrowth(BuiltinFunction function, object knowY, object knowX = null, object newX = null, object constant = null,
			IWorksheet worksheet = null, int contextRow = -1, int contextColumn = -1)
		{
			Expression[] exps = CreateExpressions(1, knowY, knowX, newX, constant);
			Function fn = BuiltInDatas.GetFunction(function);
			Expression exp;

			if(function == BuiltinFunction.Trend)
				exp = new TrendFunctionExpression(fn, exps);
			else
				exp = new GrowthFunctionExpression(fn, exps);

			return Calculate(worksheet, contextRow, contextColumn, exp);
		}

		object Calculate(IWorksheet worksheet, int row, int column, Expression exp)
		{
			Worksheet ws = (Worksheet)worksheet;
			if (ws == null)
			{
				Workbook wb = _workbookSet.GetActiveWorkbook();
				if(wb != null)
					ws = wb.ActiveSheet;
			}
			// A missing row or column falls back to the active cell of the sheet. With no sheet at
			// all, it falls back to row 0 and column 0.
			if (row < 0 || column < 0)
			{
				if (ws == null)
				{
					if (row < 0) row = 0;
					if (column < 0) column = 0;
				}
				else
				{
					int wr, wc;
					ws._view.GetActiveCell(out wr, out wc);

					if (row < 0) row = wr;
					if (column < 0) column = wc;
				}
			}

			// The engine's shared evaluation context is used. AllocValue and EnterContext are
			// paired with ExitContext and DeallocValue below, in reverse order.
			CalcEngine.SpreadEvaluationContext context = _workbookSet._calcEngine._evaluationContext;
			Value value = context.AllocValue();
			context.EnterContext(ws, row, column, true);
			exp.EvaluateCore(context, value, true);
			var error = context._calcError;
			object result;

			if(error == CalcError.None)
			{
				switch(value._valueType)
				{
					// Reference results are returned as WorksheetReference on the source sheet,
					// not as cell values.
					case GrapeCity.CalcEngine.ValueType.MultiCellReference:
					case GrapeCity.CalcEngine.ValueType.SingleCellReference:
						ws = value.GetReferenceSource(context, 0) as Worksheet;
						result = new WorksheetReference(ws, value._row, value._column, value._row2, value._column2);
						break;
					default:
						result = value.GetValue();
						break;
				}
			}
			else
				result = context._calcError;

			context.ExitContext(true);
			context.DeallocValue();

			return result;
		}

		/// <summary>
		/// <para>Returns the same value or the reference based on row and column numbers.</para>
		/// <para>Looking for a reference? </para>
		/// <para>INDEX(range, row, column) - returns a reference to a range/single cell (reference form).
		/// where a single cell is regarded also as a range of a single cell.</para>
		/// <para>Looking for a value? </para>
		/// <para>INDEX(range, row, column) - returns the value of the specified cell (array form).
		/// <c>INDEX(range, row, column)</c> returns the reference to the intersection of a particular 
		/// range and load the value indicated by the reference.</para>
		/// <para>examples:</para>
		/// <div><pre>
		/// <c>
		/// Col	A	B	C
		///	Row
		///	1		1	2	3
		///	2		4	5	6
		///	3		7	8	9
		/// </c>
		/// <c>
		/// A1 = INDEX(1,2,3) // A1 = 6
		/// A2 = INDEX(A1:D3, 2, 3) // A2 = 6
		/// A3 = INDEX(A1:D3, -2, 3) // A3 = #REF!
		/// A3 = INDEX(A1:D3, 1, 10) // A3 = #REF!
		/// </c>
		/// </pre></div>
		/// </summary>
		/// <param name="arg1">range. a reference to a range or an array.
		/// if arg1 will not be used to the other functions, you will get reference form</param>
		/// <param name="row">row. the value of the row number to return. the first row has an index number 1.
		/// If row is omitted, column is required,and vice versa.#REF! error results.</param>
		/// <param name="column">column. the value of the column number to return. the first column has an
		/// index number 1. If column is omitted, row is required, and vice versa.</param>
		/// <param name="area">The index number of the selected range.</param>
		/// <param name="worksheet">The worksheet for the CalcEngine to use.</param>
		/// <param name="contextRow">The row number to use for evaluation.the range of (#RowCount-1 or smaller number)</param>
		/// <param name="contextColumn">The column number to use for evaluation.the range of (#ColumnCount-1 or smaller number)</param>
		public object Index(object arg1, object row, object column = null, object area = null,
			IWorksheet worksheet = null, int contextRow = -1, int contextColumn = -1)
		{
			// minArgs 2 keeps the row argument even when it is null, so INDEX always gets at least
			// two arguments.
			var argc = CreateExpressions(2, arg1, row, column, area);
			Function fn = BuiltInDatas.GetFunction(BuiltinFunction.INDEX);

			return Calculate(worksheet, contextRow, contextColumn, new GrapeCity.CalcEngine.BuiltInFunctions.IndexFunctionExpression(fn, argc));
		}

		/// <summary>
		/// Trailing null arguments are dropped, but never below minArgs. An inner null becomes
		/// EmptyExpression, which marks an omitted argument. For example, (1, y, null, x, null)
		/// gives three expressions, and the second is empty.
		/// </summary>
		Expression[] CreateExpressions(int minArgs, params object[] args)
		{
			int parameterCount = args.Length;
			while(parameterCount > minArgs && args[parameterCount - 1] == null)
				parameterCount--;

			Expression[] ExpArgs = new Expression[parameterCount];
			for(int i = 0; i < parameterCount; i++)
			{
				object arg = args[i];
				switch(arg)
				{
					case Expression expression:
						ExpArgs[i] = expression;
						break;
					case double number:
						ExpArgs[i] = new DoubleExpression(number);
						break;
					case int number:
						ExpArgs[i] = new DoubleExpression(number);
						break;
					case string text:
						ExpArgs[i] = new StringExpression(text);
						break;
					case bool flag:
						ExpArgs[i] = flag ? BooleanExpression.True : BooleanExpression.False;
						break;
					case CalcError calcError:
						ExpArgs[i] = ErrorExpression.Get(calcError);
						break;
					case API.Range range:
						{
							// A Range becomes an absolute reference bound to its own worksheet, so
							// it evaluates against that sheet, not the context sheet.
							RangeReference rangeRef = (RangeReference)range.GetAccessibleRangeRef();
							ExpArgs[i] = new SourceConstantOperatorExpression(new ReferenceSourceExpression(range._worksheet), new RangeAbsoluteReferenceExpression(ref rangeRef), range._worksheet, rangeRef);
						}
						break;
					case ArrayConstants arrayConstants:
						ExpArgs[i] = new ArrayConstantsExpression(arrayConstants);
						break;
					// One-dimensional inputs become a single row of 1 × n.
					case double[] array1:
						{
							int xsize = array1.Length;
							ArrayConstants source = new ArrayConstants(1, xsize);
							for(int j = 0; j < xsize; j++)
								source.SetArrayItem(0, j, array1[j]);

							ExpArgs[i] = new ArrayConstantsExpression(source);
						}
						break;
					case int[] array1:
						{
							int xsize = array1.Length;
							ArrayConstants source = new ArrayConstants(1, xsize);
							for(int j = 0; j < xsize; j++)
								source.SetArrayItem(0, j, array1[j]);

							ExpArgs[i] = new ArrayConstantsExpression(source);
						}
						break;
					case List<double> array1:
						{
							int xsize = array1.Count;
							ArrayConstants source = new ArrayConstants(1, xsize);
							for(int j = 0; j < xsize; j++)
								source.SetArrayItem(0, j, array1[j]);

							ExpArgs[i] = new ArrayConstantsExpression(source);
						}
						break;
					// Two-dimensional arrays keep their shape: GetLength(0) gives rows and
					// GetLength(1) gives columns.
					case double[,] array1:
						{
							int xsize = array1.GetLength(0);
							int ysize = array1.GetLength(1);
							ArrayConstants source = new ArrayConstants(xsize, ysize);
							for(int j = 0; j < xsize; j++)
							{
								for(int k = 0; k < ysize; k++)
									source.SetArrayItem(j, k, array1[j, k]);
							}

							ExpArgs[i] = new ArrayConstantsExpression(source);
						}
						break;
					case uint number:
						ExpArgs[i] = new DoubleExpression(number);
						break;
					case float number:
						ExpArgs[i] = new DoubleExpression(number);
						break;
					case long number:
						ExpArgs[i] = new DoubleExpression(number);
						break;
					case ulong number:
						ExpArgs[i] = new DoubleExpression(number);
						break;
					case decimal number:
						// A decimal is converted to double, so it can lose precision.
						ExpArgs[i] = new DoubleExpression((double)number);
						break;
					case short number:
						ExpArgs[i] = new DoubleExpression(number);
						break;
					case ushort number:
						ExpArgs[i] = new DoubleExpression(number);
						break;
					case byte number:
						ExpArgs[i] = new DoubleExpression(number);
						break;
					case sbyte number:
						ExpArgs[i] = new DoubleExpression(number);
						break;

					// Unsupported types, including null kept by minArgs, become an empty argument.
					default:
						ExpArgs[i] = EmptyExpression.Instance;
						break;
				}
			}
			
			return ExpArgs;
		}

		/// <summary>
		/// Creates expression for the specified value.
		/// </summary>
		public static Expression CreateExpression(object value)
		{
			switch(value)
			{
				case double number:
					return new DoubleExpression(number);

				case string text:
					return new StringExpression(text);

				case bool flag:
					return flag ? BooleanExpression.True : BooleanExpression.False;

				case CalcError calcError: return ErrorExpression.Get(calcError);

				case RangeReference rangeReference:
					return RangeReferenceExpression.Create(ref rangeReference);

				case WorksheetReference worksheetReference:
					var rangeRef = (RangeReference)worksheetReference._range;
					Worksheet referenceWorksheet = worksheetReference.WorksheetInternal;
					if (referenceWorksheet == null)
						return RangeReferenceExpression.Create(ref rangeRef, null);
					return new SourceConstantOperatorExpression(new ReferenceSourceExpression(referenceWorksheet), RangeReferenceExpression.Create(ref rangeRef, null), referenceWorksheet, rangeRef);
				
				case Reference reference:
					var rangeRef2 = ((RangeReference)reference);
					return RangeReferenceExpression.Create(ref rangeRef2, null);

				case API.Range range:
					var rangeRef3 = (RangeReference)range.GetAccessibleRangeRef();
					if (range._worksheet == null)
						return RangeReferenceExpression.Create(ref rangeRef3, null);
					return new SourceConstantOperatorExpression(new ReferenceSourceExpression(range._worksheet), RangeReferenceExpression.Create(ref rangeRef3, null), range._worksheet, rangeRef3);

				case ArrayConstants arrayConstants:
					return new ArrayConstantsExpression(arrayConstants);

				case double[] array1:
					{
						int xsize = array1.Length;
						ArrayConstants source = new ArrayConstants(1, xsize);
						for (int j = 0; j < xsize; j++)
							source.SetArrayItem(0, j, array1[j]);
						return new ArrayConstantsExpression(source);
					}

				case int[] array1:
					{
						int xsize = array1.Length;
						ArrayConstants source = new ArrayConstants(1, xsize);
						for (int j = 0; j < xsize; j++)
							source.SetArrayItem(0, j, array1[j]);
						return new ArrayConstantsExpression(source);
					}

				case List<double> array1:
					{
						int xsize = array1.Count;
						ArrayConstants source = new ArrayConstants(1, xsize);
						for(int j = 0; j < xsize; j++)
							source.SetArrayItem(0, j, array1[j]);

						return new ArrayConstantsExpression(source);
					}

				case double[,] array1:
					{
						int xsize = array1.GetLength(0);
						int ysize = array1.GetLength(1);
						ArrayConstants source = new ArrayConstants(xsize, ysize);
						for (int j = 0; j < xsize; j++)
						{
							for (int k = 0; k < ysize; k++)
								source.SetArrayItem(j, k, array1[j, k]);
						}

						return new ArrayConstantsExpression(source);
					}

				default:
					return EmptyExpression.Instance;
			}
		}
	}
}
