/*
 * Computes exponential-growth predictions. known_y, an optional known_x, an optional new_x and an
 * optional constant flag are each evaluated into the shared result value and copied into double
 * arrays. A least-squares fit of ln(y) is then evaluated at each new x and returned as exp of the
 * fitted line. Equal known_y and known_x shapes use a single-variable fit over all cells. A
 * single-row or single-column known_y beside a matching known_x uses a multi-variable fit, solved
 * by Gauss-Jordan elimination on the normal equations. A missing known_x becomes the sequence 1,
 * 2, 3... through GetValue, and the single-cell evaluation flag taken at the start is restored at
 * the end on every path.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	internal sealed class GrowthFunctionExpression : MultiArgumentsFunctionExpression
	{
		public GrowthFunctionExpression(Function function, Expression[] args)
			: base(function, args)
		{
		}

		/// <summary>
		/// These overrides keep every argument as a whole array: no single-cell allowance, no
		/// wrapping and no implicit intersection.
		/// </summary>
		internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			return false;
		}

		internal override bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return false;
		}

		internal override bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return false;
		}
		
		internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
		{
			return true;
		}

		/// <summary>
		/// allowSpilling is ignored; both entry points differ only in whether the arguments are
		/// rebuilt.
		/// </summary>
		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			EvaluateCoreInternal(context, result, false);
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			EvaluateCoreInternal(context, result, true);
		}

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
		{
			// The returned state is written back to _isCalculatingSingleCellFormula at the end
			// label, which is why every early exit jumps there instead of returning.
			var isCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
			// Every argument is evaluated into the same result value, so each one is copied into a
			// double array before the next argument overwrites it.
			if (rebuild)
				_arguments[0].EvaluateRebuild(context, result);
			else
				_arguments[0].EvaluateCore(context, result, true);

			int rowCountA, columnCountA;
			// An error in known_y propagates, ArrayValues gives #REF!, Empty or RangeReference
			// gives #VALUE!, and any other scalar counts as a 1 x 1 array.
			switch (((PrimitiveValue)result)._valueType)
			{
				case ValueType.Error:
					context.Error = ((PrimitiveValue)result)._error;
					goto end;
				case ValueType.ArrayValues:
					context.Error = CalcError.Ref;
					goto end;
				case ValueType.Reference:
				case ValueType.Union:
				case ValueType.ValuesArray:
					rowCountA = result.GetRowCount(context);
					columnCountA = result.GetColumnCount(context);
					break;
				case ValueType.Empty:
				case ValueType.RangeReference:
					context.Error = CalcError.Value;
					goto end;
				default:
					rowCountA = 1;
					columnCountA = 1;
					break;
			}
			var gettingOptions = GettingNumberOptions.Default;
			var knownY = MmultFunctionExpression.InitializeArrays(rowCountA, columnCountA, result, context, gettingOptions);

			int rowCountB, columnCountB;
			double[,] knownX;
			// An Empty known_x borrows known_y's shape; with no known_x at all, knownX stays null
			// and GetValue supplies 1, 2, 3...
			if (_arguments.Length >= 2)
			{
				if (rebuild)
					_arguments[1].EvaluateRebuild(context, result);
				else
					_arguments[1].EvaluateCore(context, result, true);
				switch (((PrimitiveValue)result)._valueType)
				{
					case ValueType.Error:
						context.Error = ((PrimitiveValue)result)._error;
						goto end;
					case ValueType.ArrayValues:
						context.Error = CalcError.Ref;
						goto end;
					case ValueType.RangeReference:
						context.Error = CalcError.Value;
						goto end;
					case ValueType.Reference:
					case ValueType.Union:
					case ValueType.ValuesArray:
						rowCountB = result.GetRowCount(context);
						columnCountB = result.GetColumnCount(context);
						break;
					case ValueType.Empty:
						rowCountB = rowCountA;
						columnCountB = columnCountA;
						break;
					default:
						rowCountB = 1;
						columnCountB = 1;
						break;
				}
				knownX = MmultFunctionExpression.InitializeArrays(rowCountB, columnCountB, result, context, gettingOptions);
			}
			else
			{
				rowCountB = rowCountA;
				columnCountB = columnCountA;
				knownX = null;
			}

			// Argument conversion may have set an error, which skips the fit but still restores
			// the flag at end.
			if(context.Error == CalcError.Success)
			{
				int rowCountC, columnCountC;
				double[,] newX;
				bool constant;
				if (_arguments.Length >= 3)
				{
					if (rebuild)
						_arguments[2].EvaluateRebuild(context, result);
					else
						_arguments[2].EvaluateCore(context, result, true);

					if (context.Error != CalcError.Success)
						goto end;
					switch (((PrimitiveValue)result)._valueType)
					{
						case ValueType.Reference:
						case ValueType.Union:
						case ValueType.ValuesArray:
							rowCountC = result.GetRowCount(context);
							columnCountC = result.GetColumnCount(context);
							break;
						// An Empty new_x borrows known_x's shape, the same fallback used for
						// known_x.
						case ValueType.Empty:
							rowCountC = rowCountB;
							columnCountC = columnCountB;
							break;
						default:
							rowCountC = 1;
							columnCountC = 1;
							break;
					}
					newX = MmultFunctionExpression.InitializeArrays(rowCountC, columnCountC, result, context, gettingOptions);
					// Outside an array formula, an error left by the conversion is cleared
					// whenever an array came back; inside one, any error ends evaluation.
					if (!context.IsCalculatingArrayFormula)
					{
						//設定されていない引数は#VALUE!エラーにはしない
						if (newX != null)
							context.SetErrorDirect(CalcError.Success);
					}
					else if (context.Error != CalcError.Success)
						goto end;

					if (_arguments.Length == 4)
					{
						if (rebuild)
							_arguments[3].EvaluateRebuild(context, result);
						else
							_arguments[3].EvaluateCore(context, result, true);
						// const is coerced to a logical; when it is omitted, the intercept is
						// fitted.
						constant = ((PrimitiveValue)result).GetLogical(context, true);
					}
					else
						constant = true;
				}
				else
				{
					// Without new_x, predictions are made at the known_x values themselves, or at
					// the generated 1, 2, 3... sequence when knownX is null.
					rowCountC = rowCountB;
					columnCountC = columnCountB;
					newX = knownX;
					constant = true;
				}

				// Equal shapes take the single-variable fit. A one-column known_y with as many
				// rows as known_x, or a one-row known_y with as many columns, takes the
				// multi-variable fit; for example, known_y 5 x 1 with known_x 5 x 2 fits two
				// predictors. Any other pairing gives #REF!.
				if (rowCountA == rowCountB && columnCountA == columnCountB)
					CalculateGrowthwithMultiArray(rowCountB, columnCountB, rowCountC, columnCountC, knownX, knownY, newX, constant, context, result);

				else if ((columnCountA == 1 && rowCountA == rowCountB) || (rowCountA == 1 && columnCountA == columnCountB))
					CalculateGrowthwithSingleArray(rowCountB, columnCountB, rowCountA, columnCountA, rowCountC, columnCountC, knownX, knownY, newX, constant, context, result);
				else
					context.Error = CalcError.Ref;
			}
			end:
			context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
		}

		/// <summary>
		/// Fits ln(y) = c0 + c1*x1 + ... + cp*xp. When known_y is one column, the rows of known_x
		/// are the observations; when it is one row, the columns are, so known_x is transposed. A
		/// non-positive y gives #NUM!, a singular system gives #N/A, and the result holds one
		/// prediction per row or per column of new_x.
		/// </summary>
		private void CalculateGrowthwithSingleArray(int rowKnowX, int columnKnowX,int rowKnowY,int columnKnowY, int rowNewX, int columnNewX, double[,] knowX, double[,] knowY, double[,] newX, bool constant, EvaluationContext context, Value resultValue)
		{
			int rowLnY, columnLnY;
			double[] lnKnowY;
			double[,] knowXArray, arraymatrix;
			double[] arrayvector;
			if (columnKnowY == 1)
			{
				rowLnY = rowKnowX;
				columnLnY = columnKnowX;
				knowXArray = new double[rowLnY, columnLnY];
				lnKnowY = new double[rowLnY];
				for (int i = 0; i < rowLnY; i++)
				{
					if (knowY[i, 0] <= 0)
					{
						context.Error = CalcError.Num;
						return;
					}
					lnKnowY[i] = Math.Log(knowY[i, 0]);
				}

				for (int i = 0; i < rowLnY; i++)
				{
					for (int j = 0; j < columnLnY; j++)
					{
						knowXArray[i, j] = GetValue(i, j, knowX, columnKnowX);
					}
				}
			}
			else
			{
				// Row layout: the columns of known_x become observations and its rows become
				// predictors.
				rowLnY = columnKnowX;
				columnLnY = rowKnowX;
				knowXArray = new double[rowLnY, columnLnY];
				lnKnowY = new double[rowLnY];
				for (int i = 0; i < rowLnY; i++)
				{
					if (knowY[0, i] <= 0)
					{
						context.Error = CalcError.Num;
						return;
					}
					lnKnowY[i] = Math.Log(knowY[0, i]);
				}

				for (int i = 0; i < rowLnY; i++)
				{
					for (int j = 0; j < columnLnY; j++)
					{
						knowXArray[i, j] = GetValue(j, i, knowX, columnKnowX);
					}
				}
			}
			//Calculate matrix array MMult(TransposeArray(x), Known x)
			arraymatrix = new double[columnLnY + 1, columnLnY + 2];
			// arraymatrix becomes the augmented normal-equation matrix, of size (p + 1) x (p + 2)
			// for p predictors. Index 0 stands for the intercept, [0, j + 1] and its mirror sum
			// x_j, and [k + 1, j + 1] sums x_j * x_k symmetrically. The last column holds the sums
			// of ln(y) and of x_j * ln(y).
			arrayvector = new double[columnLnY + 2];
			for (int i = 0; i < rowLnY; i++)
			{
				arrayvector[columnLnY + 1] = arrayvector[columnLnY + 1] + lnKnowY[i] * lnKnowY[i];
				arraymatrix[0, columnLnY + 1] = arraymatrix[0, columnLnY + 1] + lnKnowY[i];
				arrayvector[0] = arraymatrix[0, columnLnY + 1];

				for (int j = 0; j < columnLnY; j++)
				{
					arraymatrix[0, j + 1] = arraymatrix[0, j + 1] + knowXArray[i, j];
					arraymatrix[j + 1, 0] = arraymatrix[0, j + 1];
					arraymatrix[j + 1, columnLnY + 1] = arraymatrix[j + 1, columnLnY + 1] + knowXArray[i, j] * lnKnowY[i];
					arrayvector[j + 1] = arraymatrix[j + 1, columnLnY + 1];
					for (int k = j; k < columnLnY; k++)
					{
						arraymatrix[k + 1, j + 1] = arraymatrix[k + 1, j + 1] + knowXArray[i, j] * knowXArray[i, k];
						arraymatrix[j + 1, k + 1] = arraymatrix[k + 1, j + 1];
					}
				}
			}
			// The intercept's own diagonal entry is the observation count, the sum of n ones.
			arraymatrix[0, 0] = rowLnY;

			//Calculate inverse matrix array
			int temp;
			double tempvalue;
			// Gauss-Jordan elimination with row swaps. For each pivot column, the first row at or
			// below it with a non-zero entry is swapped up, scaled to 1, and subtracted from every
			// other row. This leaves the coefficients in the last column, with the intercept in
			// row 0.
			if (constant)
			{
				for (int p = 0; p < columnLnY + 1; p++)
				{
					for (temp = p; temp < columnLnY + 1 && arraymatrix[temp, p] == 0; temp++) ;
					if (temp >= columnLnY + 1)
					{
						context.Error = CalcError.NA;
						return;
					}
					for (int s = 0; s < columnLnY + 2; s++)
					{
						tempvalue = arraymatrix[p, s];
						arraymatrix[p, s] = arraymatrix[temp, s];
						arraymatrix[temp, s] = tempvalue;
					}
					tempvalue = 1 / arraymatrix[p, p];
					for (int t = 0; t < columnLnY + 2; t++)
					{
						arraymatrix[p, t] = arraymatrix[p, t] * tempvalue;
					}
					for (temp = 0; temp < columnLnY + 1; temp++)
						if (temp != p)
						{
							tempvalue = -arraymatrix[temp, p];
							for (int u = 0; u < columnLnY + 2; u++)
							{
								arraymatrix[temp, u] = arraymatrix[temp, u] + tempvalue * arraymatrix[p, u];
							}
						}
				}
			}
			else
			{
				// Without a constant, row and column 0 are left out of the elimination, so only
				// the predictor system is solved. The intercept entry is zeroed, which makes the
				// fitted curve start at exp(0) = 1.
				for (int v = 1; v < columnLnY + 1; v++)
				{
					for (temp = v; temp < columnLnY + 1 && arraymatrix[temp, v] == 0; temp++) ;
					if (temp >= columnLnY + 1)
					{
						context.Error = CalcError.NA;
						return;
					}

					for (int y = 1; y < columnLnY + 2; y++)
					{
						tempvalue = arraymatrix[v, y];
						arraymatrix[v, y] = arraymatrix[temp, y];
						arraymatrix[temp, y] = tempvalue;
					}
					tempvalue = 1 / arraymatrix[v, v];
					for (int z = 1; z < columnLnY + 2; z++)
					{
						arraymatrix[v, z] = arraymatrix[v, z] * tempvalue;
					}
					for (temp = 1; temp < columnLnY + 1; temp++)
						if (temp != v)
						{
							tempvalue = -arraymatrix[temp, v];
							for (int aa = 1; aa < columnLnY + 2; aa++)
							{
								arraymatrix[temp, aa] = arraymatrix[temp, aa] + tempvalue * arraymatrix[v, aa];
							}
						}
					arraymatrix[0, columnLnY + 1] = 0;
				}
			}
			//Calculate result
			if(columnKnowY == 1)
			{
				// Each prediction is exp(intercept + sum of coefficient * new x); for example,
				// intercept 0.5, one coefficient 0.2 and new x 3 give exp(1.1), about 3.004.
				var ar = resultValue.CreateValuesArray(rowNewX, 1);
				var arrayItems = ar.GetArrayItems();
				for (int i = 0; i < rowNewX; i++)
				{
					double sum = arraymatrix[0, columnLnY + 1];
					for (int j = 0; j < columnLnY; j++)
					{
						sum = sum + arraymatrix[j + 1, columnLnY + 1] * GetValue(i, j, newX, columnNewX);
					}
					arrayItems[i].SetValue(Math.Exp(sum));
				}
				resultValue.SetValue(ar);
			}
			else
			{
				var ar = resultValue.CreateValuesArray(1, columnNewX);
				var arrayItems = ar.GetArrayItems();
				for (int i = 0; i < columnNewX; i++)
				{
					double sum = arraymatrix[0, columnLnY + 1];
					for (int j = 0; j < columnLnY; j++)
					{
						sum = sum + arraymatrix[j + 1, columnLnY + 1] * GetValue(j, i, newX, columnNewX);
					}
					arrayItems[i].SetValue(Math.Exp(sum));
				}
				resultValue.SetValue(ar);
			}
		}

		/// <summary>
		/// Single-variable least squares of ln(y) on x across every cell pair, with n the cell
		/// count; q, r, s and u are the sums of x, x squared, ln(y) and x * ln(y).
		/// </summary>
		private void CalculateGrowthwithMultiArray(int rowKnowX, int columnKnowX, int rowNewX, int columnNewX, double[,] knowX, double[,] knowY, double[,] newX, bool constant, EvaluationContext context, Value resultValue)
		{
			int n = rowKnowX * columnKnowX;

			double q = 0, r = 0, s = 0, t = 0, u = 0;

			for (int i = 0; i < rowKnowX; i++)
			{
				for (int j = 0; j < columnKnowX; j++)
				{
					var x = GetValue(i, j, knowX, columnKnowX);
					// Any non-positive y has no logarithm, so the whole result becomes #NUM!.
					if (knowY[i, j] <= 0)
					{
						context.Error = CalcError.Num;
						return;
					}
					var y = Math.Log(knowY[i, j]);

					q += x;
					r += x * x;
					s += y;
					t += y * y;
					u += x * y;
				}
			}
			double m, b;
			// With a constant and more than one point, the usual slope and intercept formulas
			// apply; otherwise the line is forced through the origin. Example: known_x {1, 2} and
			// known_y {e, e squared} give ln(y) {1, 2}, so q = 3, r = 5, s = 3 and u = 5. Then m =
			// (10 - 9) / (10 - 9) = 1 and b = (15 - 15) / 1 = 0, and new x 3 predicts e cubed.
			if (constant && n != 1)
			{
				m = (n * u - q * s) / (n * r - q * q);
				b = (s * r - q * u) / (n * r - q * q);
			}
			else
			{
				m = u / r;
				b = 0;
			}

			// The output keeps new_x's shape and is filled row by row.
			var ar = resultValue.CreateValuesArray(rowNewX, columnNewX);
			var arrayItems = ar.GetArrayItems();
			int arIndex = 0;
			for (int i = 0; i < rowNewX; i++)
			{
				for (int j = 0; j < columnNewX; j++)
				{

					var x = GetValue(i, j, newX, columnKnowX);
					arrayItems[arIndex].SetValue(context, Math.Exp(m * x + b));
					arIndex++;
				}
			}
			resultValue.SetValue(ar);
		}

		/// <summary>
		/// With no array, returns the 1-based row-major position as the default x value; for
		/// example, columnCount 3, row 1 and column 2 give 6.
		/// </summary>
		internal double GetValue(int row, int column, double[,] array, int columnCount)
		{
			if (array == null)
				return row * columnCount + column + 1;
			else
				return array[row, column];
		}
	}
}
