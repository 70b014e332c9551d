/*
 * Computes an exponential fit: it takes the natural log of each known y, solves a least-squares
 * line or plane, and returns the exponentials of the fitted coefficients as an array value.
 * EvaluateCoreInternal evaluates up to four arguments into one reused result value. It turns the
 * first two into double grids and the last two into flags for the constant term and the extra
 * statistics. Equal-shaped grids go to CalculateLogestwithMultiArray as one predictor, while a y
 * row or column goes to CalculateLogestwithSingleArray for several predictors. GetValue supplies
 * positions 1, 2, 3 and so on when no x values are given.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
	#region Statistical functions
	/// <summary>
	/// Function node whose arguments are the known y values, optional known x values, a flag for
	/// fitting a constant, and a flag for the statistics rows.
	/// </summary>
	internal sealed class LogestFunctionExpression : MultiArgumentsFunctionExpression
	{
		public LogestFunctionExpression(Function function, Expression[] args) : base(function, args)
		{
		}

		/// <summary>
		/// These three overrides return false for every argument index, so no argument is flagged
		/// for single-cell handling, wrapping or implicit intersection; the arguments are read as
		/// whole arrays below.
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

		/// <summary>
		/// allowSpilling is not passed on; both entry points share EvaluateCoreInternal and differ
		/// only in whether arguments are evaluated through EvaluateRebuild.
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
			// The returned flag is kept and written back to
			// context._isCalculatingSingleCellFormula, after the known-x argument outside an array
			// formula or at the shared exit inside one.
			var singleCellFormula = context.RequestSingleCellEvaluating();

			if (rebuild)
			{
				_arguments[0].EvaluateRebuild(context, result);
			}
			else
			{
				_arguments[0].EvaluateCore(context, result, true);
			}

			int rowKnowY;
			int columnKnowY;
			double[,] knowY;
			// Ranges, references and array formulas keep their shape; a union reference gives a
			// Ref error, an empty value gives a Value error, and any other scalar counts as a 1x1
			// grid.
			switch (result._valueType)
			{
				case ValueType.CellRange:
				case ValueType.Reference:
				case ValueType.ArrayFormula:
					rowKnowY = result.GetRowCount(context);
					columnKnowY = result.GetColumnCount(context);
					break;
				case ValueType.UnionReference:
					context.Error = CalcError.Ref;
					goto error;
				case ValueType.None:
					context.Error = CalcError.Value;
					goto error;
				case ValueType.Error:
					goto error;
				default:
					rowKnowY = 1;
					columnKnowY = 1;
					break;
			}

			// Evaluation can record an error in the context without returning an Error value, so
			// that is checked before numbers are read.
			if (context.Error != CalcError.None)
			{
				goto error;
			}
			
			// The grid is copied out now because result is reused as scratch for every later
			// argument, which is also why the shape was read just above.
			knowY = MmultFunctionExpression.InitializeArrays(rowKnowY, columnKnowY, result, context, GettingNumberOptions.Default);

			int rowKnowX, columnKnowX;
			double[,] knowX;
			if (_arguments.Length >= 2)
			{
				if (rebuild)
				{
					_arguments[1].EvaluateRebuild(context, result);
				}
				else
				{
					_arguments[1].EvaluateCore(context, result, true);
				}

				// Same shape rules as for y, except an empty known-x value is not rejected and
				// falls to the 1x1 default.
				switch (result._valueType)
				{
					case ValueType.CellRange:
					case ValueType.Reference:
					case ValueType.ArrayFormula:
						rowKnowX = result.GetRowCount(context);
						columnKnowX = result.GetColumnCount(context);
						break;
					case ValueType.UnionReference:
						context.Error = CalcError.Ref;
						goto error;
					case ValueType.Error:
						goto error;
					default:
						rowKnowX = 1;
						columnKnowX = 1;
						break;
				}

				knowX = MmultFunctionExpression.InitializeArrays(rowKnowX, columnKnowX, result, context, GettingNumberOptions.Default);
			}
			else
			{
				// Without known x the x grid takes y's shape and stays null, so GetValue later
				// returns positions 1, 2, 3, ... in its place.
				rowKnowX = rowKnowY;
				columnKnowX = columnKnowY;
				knowX = null;
			}

			// Outside an array formula the saved flag is restored before the two flag arguments
			// are evaluated.
			if (!context.IsCalculatingArrayFormula)
			{
				context._isCalculatingSingleCellFormula = singleCellFormula;
			}

			bool constant;
			bool stats;
			if (_arguments.Length >= 3)
			{
				if (rebuild)
				{
					_arguments[2].EvaluateRebuild(context, result);
				}
				else
				{
					_arguments[2].EvaluateCore(context, result, true);
				}

				if (result._valueType == ValueType.Error)
				{
					goto error;
				}

				// An empty third argument counts as true, so the constant term is fitted unless a
				// false value is given.
				constant = result._valueType == ValueType.None || result.GetLogical(context);
				if (_arguments.Length == 4)
				{
					if (rebuild)
					{
						_arguments[3].EvaluateRebuild(context, result);
					}
					else
					{
						_arguments[3].EvaluateCore(context, result, true);
					}

					if (result._valueType == ValueType.Error)
					{
						goto error;
					}

					stats = result.GetLogical(context);
				}
				else
				{
					stats = false;
				}
			}
			else
			{
				// Defaults: fit the constant term and return only the coefficient row.
				constant = true;
				stats = false;
			}
			
			// Any error left in the context by argument coercion is reported as a Value error.
			if (context.Error != CalcError.None)
			{
				context.SetErrorDirect(CalcError.Value);
				goto error;
			}
			
			// With stats the output has five rows: coefficients, their standard errors, then
			// paired cells of fit statistics.
			int resultRow = stats ? 5 : 1;
			ArrayConstants arrayConstants;
			// Equal shapes pair cell by cell as one predictor with a two-column result, e.g. 3x2 y
			// and 3x2 x give six points. Only "no constant with stats" skips this path and then
			// needs a y row or column matching x.
			if (rowKnowY == rowKnowX && columnKnowY == columnKnowX)
			{
				if (constant || !stats)
				{
					arrayConstants = result.CreateValuesArray(resultRow, 2);
					CalculateLogestwithMultiArray(context, rowKnowX, columnKnowX, knowX, knowY, constant, stats, resultRow, arrayConstants);
					result.SetValue(arrayConstants);
					goto error;
				}
			}

			// Otherwise y must be one column with x's row count, or one row with x's column count;
			// each x column or row is then a predictor, so 4x1 y with 4x3 x gives three predictors
			// and four result columns.
			if ((columnKnowY == 1 && rowKnowY == rowKnowX) || (rowKnowY == 1 && columnKnowY == columnKnowX))
			{
				// Every y must be above zero because its log is taken; the scan stops at the first
				// failing cell.
				bool positive = true;
				for (int i = 0; positive && i < rowKnowY; i++)
				{
					for (int j = 0; positive && j < columnKnowY; j++)
					{
						positive = knowY[i, j] > 0;
					}
				}

				if (!positive)
				{
					context.Error = CalcError.Num;
					goto error;
				}

				if (columnKnowY == 1)
				{
					arrayConstants = result.CreateValuesArray(resultRow, columnKnowX + 1);
				}
				else
				{
					arrayConstants = result.CreateValuesArray(resultRow, rowKnowX + 1);
				}

				// A false return means a column of the normal equations had no nonzero pivot,
				// reported as a divide-by-zero error.
				bool calculated = CalculateLogestwithSingleArray(columnKnowY, rowKnowX, columnKnowX, knowX, knowY, constant, stats, resultRow, arrayConstants);
				if (calculated)
				{
					result.SetValue(arrayConstants);
				}
				else
				{
					context.Error = CalcError.Divide0;
				}
			}
			else
			{
				// Shapes that fit neither path give a Ref error.
				context.Error = CalcError.Ref;
			}
			
			// Shared exit for success and failure alike; inside an array formula the saved
			// single-cell flag is restored here.
			error: ;
			if (context.IsCalculatingArrayFormula)
			{
				context._isCalculatingSingleCellFormula = singleCellFormula;
			}
		}

		/// <summary>
		/// Regresses ln(y) on several predictors by Gauss-Jordan elimination of the augmented
		/// normal equations and writes exp of each coefficient, plus the statistics rows when
		/// asked, into valuesArray; returns false when the system cannot be solved.
		/// </summary>
		private bool CalculateLogestwithSingleArray(int columnKnowY, int rowKnowX, int columnKnowX, double[,] knowX, double[,] knowY, bool constant, bool stats, int resultRow, ArrayConstants valuesArray)
		{
			int rowCount, colCount;
			double[] y;
			double[,] x;

			if (columnKnowY == 1)//knowY按列排列
			{
				// Observations run down the rows; colCount is the number of x columns, one per
				// predictor.
				rowCount = rowKnowX;
				colCount = columnKnowX;

				x = new double[rowCount, colCount];
				y = new double[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					// Non-positive values are rejected by the caller before this point.
					y[i] = Math.Log(knowY[i, 0]);
				}

				for (int i = 0; i < rowCount; i++)
				{
					for (int j = 0; j < colCount; j++)
					{
						x[i, j] = GetValue(i, j, knowX, columnKnowX);
					}
				}

			}
			else//knowY按行排列
			{
				// Observations run across columns here, so x is transposed: row i of x holds
				// column i of knowX, and colCount is the number of x rows.
				rowCount = columnKnowX;
				colCount = rowKnowX;

				x = new double[rowCount, colCount];
				y = new double[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					y[i] = Math.Log(knowY[0, i]);
				}

				for (int i = 0; i < rowCount; i++)
				{
					for (int j = 0; j < colCount; j++)
					{
						x[i, j] = GetValue(j, i, knowX, columnKnowX);
					}
				}
			}

			// Augmented normal-equation matrix: index 0 stands for the constant, 1..colCount for
			// the predictors, and the last column holds the sums of x times y. Sy copies that
			// right-hand side and keeps the sum of y squared at its last index.
			double[,] yy = new double[colCount + 1, colCount + 2];
			double[] Sy = new double[colCount + 2];
			// Starts as the identity and gets the same row operations as yy, so it ends as the
			// inverse of the solved part of the matrix; its diagonal feeds the standard errors.
			double[,] r2 = stats ? new double[colCount + 1, colCount + 1] : null;
			for (int i = 0; i < rowCount; i++)
			{
				Sy[colCount + 1] = Sy[colCount + 1] + y[i] * y[i];
				yy[0, colCount + 1] = yy[0, colCount + 1] + y[i];
				Sy[0] = yy[0, colCount + 1];
				for (int j = 0; j < colCount; j++)
				{
					yy[0, j + 1] = yy[0, j + 1] + x[i, j];
					yy[j + 1, 0] = yy[0, j + 1];
					yy[j + 1, colCount + 1] = yy[j + 1, colCount + 1] + x[i, j] * y[i];
					Sy[j + 1] = yy[j + 1, colCount + 1];
					// Only the upper triangle is summed; each sum is mirrored to keep the matrix
					// symmetric.
					for (int k = j; k < colCount; k++)
					{
						yy[k + 1, j + 1] = yy[k + 1, j + 1] + x[i, j] * x[i, k];
						yy[j + 1, k + 1] = yy[k + 1, j + 1];
					}
				}
			}

			// The constant term's own sum is the number of observations.
			yy[0, 0] = rowCount;

			if (stats)
			{
				for (int i = 0; i < (colCount + 1); i++)
				{
					r2[i, i] = 1;
				}
			}

			if (constant)
			{
				for (int i = 0; i < (colCount + 1); i++)
				{
					// A zero pivot is swapped with the first lower row holding a nonzero in that
					// column; r2 rows are swapped too so it stays in step.
					if (yy[i, i] == 0)
					{
						bool flag = false;
						for (int j = i + 1; !flag && j < (colCount + 1); j++)
						{
							if (yy[j, i] != 0)
							{
								for (int k = 0; k < (colCount + 2); k++)
								{
									var temp = yy[i, k];
									yy[i, k] = yy[j, k];
									yy[j, k] = temp;
								}

								if (stats)
								{
									for (int k = 0; k < (colCount + 1); k++)
									{
										var temp = r2[i, k];
										r2[i, k] = r2[j, k];
										r2[j, k] = temp;
									}
								}
								flag = true;
							}
						}

						if (!flag)
						{
							return false;
						}
					}

					// Scale the pivot row to 1, then clear column i from every other row, leaving
					// the coefficients in the last column.
					var l = 1 / yy[i, i];
					for (int j = 0; j < (colCount + 2); j++)
					{
						yy[i, j] = yy[i, j] * l;
					}

					if (stats)
					{
						for (int j = 0; j < (colCount + 1); j++)
						{
							r2[i, j] = r2[i, j] * l;
						}
					}

					for (int j = 0; j < (colCount + 1); j++)
					{
						if (j != i)
						{
							l = -yy[j, i];
							for (int k = 0; k < (colCount + 2); k++)
							{
								yy[j, k] = yy[j, k] + l * yy[i, k];
							}

							if (stats)
							{
								for (int k = 0; k < (colCount + 1); k++)
								{
									r2[j, k] = r2[j, k] + l * r2[i, k];
								}
							}
						}
					}
				}
			}
			else
			{
				// Without a constant, row and column 0 are left out, so only the predictor
				// coefficients are solved.
				for (int i = 1; i < (colCount + 1); i++)
				{
					if (yy[i, i] == 0)
					{
						bool flag = false;
						for (int j = i + 1; !flag && j < (colCount + 1); j++)
						{
							if (yy[j, i] != 0)
							{
								for (int k = 0; k < (colCount + 2); k++)
								{
									var temp = yy[i, k];
									yy[i, k] = yy[j, k];
									yy[j, k] = temp;
								}

								if (stats)
								{
									for (int k = 0; k < (colCount + 1); k++)
									{
										var temp = r2[i, k];
										r2[i, k] = r2[j, k];
										r2[j, k] = temp;
									}
								}
								flag = true;
							}
						}

						if (!flag)
						{
							return false;
						}
					}

					var l = 1 / yy[i, i];
					for (int j = 1; j < (colCount + 2); j++)
					{
						yy[i, j] = yy[i, j] * l;
					}

					if (stats)
					{
						for (int j = 1; j < (colCount + 1); j++)
						{
							r2[i, j] = r2[i, j] * l;
						}
					}

					for (int j = 1; j < (colCount + 1); j++)
					{
						if (j != i)
						{
							l = -yy[j, i];
							for (int k = 1; k < (colCount + 2); k++)
							{
								yy[j, k] = yy[j, k] + l * yy[i, k];
							}

							if (stats)
							{
								for (int k = 1; k < (colCount + 1); k++)
								{
									r2[j, k] = r2[j, k] + l * r2[i, k];
								}
							}
						}
					}

					// Zeroing the constant's coefficient makes its output exp(0) = 1.
					yy[0, colCount + 1] = 0;
				}
			}

			var items = valuesArray.GetArrayItems();
			for (int i = 0; i < (colCount + 1); i++)
			{
				// Coefficients are written in reverse: with two predictors items[0] is exp of the
				// second predictor's coefficient, items[1] of the first, items[2] of the constant.
				items[i].SetValue(Math.Exp(yy[colCount - i, colCount + 1]));
			}

			if (stats)
			{
				// Total sum of squares of ln(y) about its mean.
				var _sst = Sy[colCount + 1] - Sy[0] * Sy[0] / rowCount;
				// Ends as y'y minus each coefficient times its right-hand side, the residual sum
				// of squares; _sse is then the explained part.
				var _ssr = Sy[colCount + 1];
				for (int i = 0; i < (colCount + 1); i++)
				{
					_ssr = _ssr - yy[i, colCount + 1] * Sy[i];
				}

				var _sse = _sst - _ssr;

				// items is row-major with colCount+1 columns, so this is the first cell of the
				// third row, beside the estimate's standard error.
				if (_sst == 0)
				{
					items[2 * (colCount + 1)].SetValue(CalcError.Divide0);
				}
				else
				{
					items[2 * (colCount + 1)].SetValue(_sse / _sst);
				}


				// Fifth row holds _sse then _ssr.
				items[4 * (colCount + 1)].SetValue(_sse);
				items[4 * (colCount + 1) + 1].SetValue(_ssr);
				if (constant)
				{
					// With a constant, degrees of freedom are observations minus predictors minus
					// one; zero leaves the standard errors as divide-by-zero errors.
					if ((rowCount - colCount - 1) == 0)
					{
						items[2 * (colCount + 1) + 1].SetValue(CalcError.Divide0);
						for (int i = 0; i < (colCount + 1); i++)
						{
							items[(colCount + 1) + i].SetValue(CalcError.Divide0);
						}
					}
					else
					{
						var msq = _ssr / (rowCount - colCount - 1);
						for (int i = 0; i < (colCount + 1); i++)
						{
							// Standard errors fill the second row in the same reversed order as
							// the coefficients.
							items[(colCount + 1) + colCount - i].SetValue(Math.Sqrt(msq * r2[i, i]));
						}

						items[2 * (colCount + 1) + 1].SetValue(Math.Sqrt(msq));
					}

					if (_ssr == 0)
					{
						items[3 * (colCount + 1)].SetValue(CalcError.Divide0);
					}
					else
					{
						// F compares explained and residual sums, each over its degrees of
						// freedom; 10 observations and 2 predictors give df 7 and F =
						// 7*_sse/(_ssr*2).
						items[3 * (colCount + 1)].SetValue((rowCount - colCount - 1) * _sse / (_ssr * colCount));
					}

					items[3 * (colCount + 1) + 1].SetValue((double)(rowCount - colCount - 1));
				}
				else
				{
					if ((rowCount - colCount) == 0)
					{
						for (int i = 0; i < (colCount + 1); i++)
						{
							items[(colCount + 1) + i].SetValue(CalcError.Divide0);
						}

						items[2 * (colCount + 1) + 1].SetValue(CalcError.Divide0);
					}
					else
					{
						var msq = _ssr / (rowCount - colCount);
						// Without a constant, the constant's standard-error cell holds a
						// divide-by-zero error.
						items[(colCount + 1) + colCount].SetValue(CalcError.Divide0);
						for (int i = 1; i < (colCount + 1); i++)
						{
							items[(colCount + 1) + colCount - i].SetValue(Math.Sqrt(msq * r2[i, i]));
						}

						items[2 * (colCount + 1) + 1].SetValue(Math.Sqrt(msq));
					}

					if (_ssr == 0)
					{
						items[3 * (colCount + 1)].SetValue(CalcError.Divide0);
					}
					else
					{
						items[3 * (colCount + 1)].SetValue((rowCount - colCount) * _sse / (_ssr * colCount));
					}

					items[3 * (colCount + 1) + 1].SetValue((double)(rowCount - colCount));
				}

				// Rows three to five use only two cells; the rest are filled with divide-by-zero
				// errors.
				for (int i = 2; i < 5; i++)
				{
					for (int j = 2; j < (colCount + 1); j++)
					{
						items[i * (colCount + 1) + j].SetValue(CalcError.Divide0);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Fits one predictor over every paired cell, writing exp of slope and intercept to items 0
		/// and 1 and, with stats, a five-by-two block of statistics. A non-positive y sets a Num
		/// error and returns before anything is written.
		/// </summary>
		private void CalculateLogestwithMultiArray(EvaluationContext context, int rowKnowX, int columnKnowX, double[,] knowX, double[,] knowY, bool constant, bool stats, int resultRow, ArrayConstants valuesArray)
		{
			// Every cell is one point, e.g. 2x3 grids give six points.
			double count = rowKnowX * columnKnowX;
			double sumX = 0, sumSqX = 0, sumY = 0, sumSqY = 0, sumXY = 0;
			for (int i = 0; i < rowKnowX; i++)
			{
				for (int j = 0; j < columnKnowX; j++)
				{
					var x = GetValue(i, j, knowX, columnKnowX);
					var y = knowY[i, j];
					if (y <= 0)
					{
						context.Error = CalcError.Num;
						return;
					}

					y = Math.Log(y);

					sumX += x;
					sumSqX += x * x;
					sumY += y;
					sumSqY += y * y;
					sumXY += x * y;
				}
			}

			double m, b;
			if (constant)
			{
				// A single point gives slope and intercept 0, so both outputs are exp(0) = 1.
				if (count == 1)
				{
					m = b = 0;
				}
				else
				{
					m = (count * sumXY - sumX * sumY) / (count * sumSqX - sumX * sumX);
					b = (sumY * sumSqX - sumX * sumXY) / (count * sumSqX - sumX * sumX);
				}
			}
			else
			{
				// Without a constant ln(y) = m*x is fitted through zero, so the intercept output
				// is 1.
				m = sumXY / sumSqX;
				b = 0;
			}

			var items = valuesArray.GetArrayItems();
			items[0].SetValue(Math.Exp(m));
			items[1].SetValue(Math.Exp(b));
			if (stats)
			{
				// These are count times the centred sums; ssyhaty is the residual sum of squares.
				var ssxx = count * sumSqX - sumX * sumX;
				var ssyy = count * sumSqY - sumY * sumY;
				var ssxy = count * sumXY - sumX * sumY;
				var ssyhaty = sumSqY - b * sumY - m * sumXY;
				var r2 = ssxy * ssxy / (ssxx * ssyy);

				// Fewer than three points leave no degrees of freedom for the standard errors or
				// F.
				if (count < 3)
				{
					items[2].SetValue(CalcError.Divide0);
					items[3].SetValue(CalcError.Divide0);
					items[5].SetValue(CalcError.Divide0);
					items[6].SetValue(CalcError.Divide0);
				}
				else
				{
					items[2].SetValue(Math.Sqrt(ssyhaty * count / (ssxx * (count - 2))));
					items[3].SetValue(Math.Sqrt(ssyhaty * sumSqX / (ssxx * (count - 2))));
					items[5].SetValue(Math.Sqrt((ssyy - ssxy * ssxy / ssxx) / (count * (count - 2))));

					// A perfect fit would divide by zero, so the F cell is left as an empty value.
					if (r2 == 1)
					{
						items[6]._valueType = ValueType.None;
					}
					else
					{
						items[6].SetValue(r2 * (count - 2) / (1 - r2));
					}
				}

				items[4].SetValue(r2);
				items[7].SetValue(count - 2);
				// ssyy/count is the total sum of squares, so this is the explained part; df above
				// is count - 2 with or without the constant.
				items[8].SetValue(ssyy / count - ssyhaty);
				items[9].SetValue(ssyhaty);
			}
		}
		
		/// <summary>
		/// With no array, returns the 1-based row-major position: row 1, column 2 of a 3-column
		/// grid gives 1*3+2+1 = 6.
		/// </summary>
		internal double GetValue(int row, int column, double[,] array, int columnCount)
		{
			if (array != null)
			{
				return array[row, column];
			}
			else
			{
				return row * columnCount + column + 1;
			}
		}
	}
	#endregion
}
