/*
 * Spreadsheet statistical functions: an exponential curve fit over ranges, normal and lognormal
 * distribution and inverse functions, and the MAX, MAXA, MINA, MEDIAN and negative binomial
 * aggregates. Each class registers its formula names and argument kinds in its constructor. It
 * computes its answer in an evaluate override that reads arguments from the ArgumentReader and
 * reports failures by setting context.Error. The normal functions share code: NORMSINV and LOGINV
 * go through StandardNormalInverse to InverseNormal, which refines its estimate with
 * NormalDistribution, which uses NormSDistFunction.Cdf, as NORMDIST and LOGNORMDIST also do.
 * Several static helpers take a ref CalcError and set it only when it is still None, so an earlier
 * error is kept.
 */
using System;
namespace GrapeCity.Documents.Excel.Functions
{
	/// <summary>
	/// Fits y = b * m^x, with one m per x variable, by least squares on ln(y), and returns a
	/// matrix: one row of coefficients, or five rows when statistics are asked for.
	/// </summary>
	internal class LogEstFunction : GrapeCity.Documents.Excel.ValueFunction
	{
		/// <summary>
		/// Takes known y, known x, a constant flag and a statistics flag; IsRangeResult is set
		/// because EvaluateResult returns a CalcRange built from a matrix rather than a number.
		/// </summary>
		public LogEstFunction() : base(new string[]
		{
			"LOGEST"
		})
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Value),
				new Operand(ArgumentValueFlags.Logical, true, false, false),
				new Operand(ArgumentValueFlags.Logical, false, false, false)
			});
			this.IsRangeResult = true;
		}

		/// <summary>
		/// Checks every input first and then picks one of two solvers: a closed-form fit when x has
		/// y's shape (except statistics without a constant), or a normal-equation solve by
		/// Gauss-Jordan elimination when y is one row or column and x holds several variables. On
		/// failure it returns null with context.Error set.
		/// </summary>
		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase knownY = args.EvaluateAt(context, 0);
			CalcReferenceBase knownX = args.EvaluateAt(context, 1);
			bool useConst = args.GetLogicalAt(context, 2);
			bool withStats = args.GetLogicalAt(context, 3);
			ArgPreparer.DereferenceIfSingleCell(new CalcReferenceBase[]
			{
				knownY
			});
			// With no known x, x defaults to 1, 2, 3, ... filled row by row in y's shape, so a 2x3
			// y gets 1, 2, 3 in its first row and 4, 5, 6 in its second.
			if (knownX == null)
			{
				int rows = knownY.RowCount;
				int cols = knownY.ColumnCount;
				knownX = new CalcRange(knownY.Owner, true);
				double[,] defaults = new double[rows, cols];
				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < cols; j++)
					{
						defaults[i, j] = (double)(i * cols + j + 1);
					}
				}
				((CalcRange)knownX).SetNumbers(defaults);
			}
			else
			{
				// Every x must be a number: an error value is passed on as it is, and any other
				// kind of value gives #VALUE!.
				knownX.Reset();
				while (knownX.IsNumericValue())
				{
					CalcValue xValue = knownX.GetValue();
					if (xValue.RawType == ValueKind2.Error)
					{
						context.Error = xValue.ErrorValue;
						return null;
					}
					if (xValue.RawType != ValueKind2.Number)
					{
						context.Error = CalcError.Value;
						return null;
					}
				}
			}
			// y gets the same checks plus positivity, since the fit works on ln(y).
			knownY.Reset();
			while (knownY.IsNumericValue())
			{
				CalcValue yValue = knownY.GetValue();
				if (yValue.RawType == ValueKind2.Error)
				{
					context.Error = yValue.ErrorValue;
					return null;
				}
				if (yValue.RawType != ValueKind2.Number)
				{
					context.Error = CalcError.Value;
					return null;
				}
				// ln of a non-positive y is undefined, so such values give #NUM!.
				if (yValue.NumberValue <= 0.0)
				{
					context.Error = CalcError.Num;
					return null;
				}
			}
			// Same shape means one x per y, so a single slope is fitted; statistics without a
			// constant fall through to the general solver below.
			if (knownY.RowCount == knownX.RowCount && knownY.ColumnCount == knownX.ColumnCount && (useConst || !withStats))
			{
				// Sums for the least-squares line through (x, ln y); count is the cell count of x,
				// which equals that of y in this branch.
				double count = (double)(knownX.RowCount * knownX.ColumnCount);
				double sumX = 0.0;
				double sumX2 = 0.0;
				double sumLnY = 0.0;
				double sumLnY2 = 0.0;
				double sumXLnY = 0.0;
				knownX.Reset();
				knownY.Reset();
				while (knownX.IsNumericValue() && knownY.IsNumericValue())
				{
					// TryGetDouble reads the current cell through a ref error seeded from
					// context.Error, and the result is written back so the context keeps any error
					// it reports.
					CalcError error = context.Error;
					double y;
					if (!NumericExtensions.TryGetDouble(ref error, knownY, out y))
					{
						context.Error = error;
						return null;
					}
					context.Error = error;
					// Positivity of y was checked above, so the logarithm is finite here.
					y = Math.Log(y);
					double x;
					if (!NumericExtensions.TryGetDouble(ref error, knownX, out x))
					{
						context.Error = error;
						return null;
					}
					context.Error = error;
					sumX += x;
					sumX2 += x * x;
					sumLnY += y;
					sumLnY2 += y * y;
					sumXLnY += x * y;
				}
				double slope;
				double intercept;
				// With a constant this is the usual least-squares solution in ln space. Example: y
				// = 2, 4, 8 at x = 1, 2, 3 gives count 3, sumX 6, sumX2 14, sumLnY 6 ln2 and
				// sumXLnY 14 ln2, so slope = (42 − 36) ln2 / (42 − 36) = ln2 and intercept = 0,
				// hence m = 2 and b = 1.
				if (useConst)
				{
					slope = (count * sumXLnY - sumX * sumLnY) / (count * sumX2 - sumX * sumX);
					intercept = (sumLnY * sumX2 - sumX * sumXLnY) / (count * sumX2 - sumX * sumX);
				}
				else
				{
					// Without a constant the line is forced through the origin, so b comes out as
					// e^0 = 1.
					slope = sumXLnY / sumX2;
					intercept = 0.0;
				}
				// Column 0 holds m and column 1 holds b; with statistics the four extra rows are
				// filled below.
				CellMatrix result = new CellMatrix(withStats ? 5 : 1, 2, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
				result[0, 0] = new CalcValue
				{
					NumberValue = Math.Exp(slope)
				};
				result[0, 1] = new CalcValue
				{
					NumberValue = Math.Exp(intercept)
				};
				// Only reached with useConst true, given the branch condition, so the formulas
				// assume a fitted intercept. sxx, syy and sxy are centred sums scaled by n, and
				// residual is the sum of squared residuals in ln space.
				if (withStats)
				{
					double sxx = count * sumX2 - sumX * sumX;
					double syy = count * sumLnY2 - sumLnY * sumLnY;
					double sxy = count * sumXLnY - sumX * sumLnY;
					double residual = sumLnY2 - intercept * sumLnY - slope * sumXLnY;
					double rSquared = sxy * sxy / (sxx * syy);
					// Degrees of freedom are count − 2, so with fewer than 3 points the standard
					// errors and F cannot be formed and get #NUM!; the degrees-of-freedom cell is
					// still written below.
					if (count < 3.0)
					{
						result[1, 0] = new CalcValue
						{
							ErrorValue = CalcError.Num
						};
						result[1, 1] = new CalcValue
						{
							ErrorValue = CalcError.Num
						};
						result[2, 1] = new CalcValue
						{
							ErrorValue = CalcError.Num
						};
						result[3, 0] = new CalcValue
						{
							ErrorValue = CalcError.Num
						};
					}
					else
					{
						// Standard error of ln m: residual / (n − 2) divided by sxx / n, under the
						// square root.
						result[1, 0] = new CalcValue
						{
							NumberValue = Math.Sqrt(residual * count / (sxx * (count - 2.0)))
						};
						// Standard error of ln b, the same variance scaled by sumX2 / sxx.
						result[1, 1] = new CalcValue
						{
							NumberValue = Math.Sqrt(residual * sumX2 / (sxx * (count - 2.0)))
						};
						// syy − sxy² / sxx is n times the residual sum, so this is the standard
						// error of the ln y estimate.
						result[2, 1] = new CalcValue
						{
							NumberValue = Math.Sqrt((syy - sxy * sxy / sxx) / (count * (count - 2.0)))
						};
						// A perfect fit makes 1 − r² zero, so F would divide by zero and #NUM! is
						// stored instead.
						if (rSquared == 1.0)
						{
							result[3, 0] = new CalcValue
							{
								ErrorValue = CalcError.Num
							};
						}
						else
						{
							result[3, 0] = new CalcValue
							{
								NumberValue = rSquared * (count - 2.0) / (1.0 - rSquared)
							};
						}
					}
					result[2, 0] = new CalcValue
					{
						NumberValue = rSquared
					};
					result[3, 1] = new CalcValue
					{
						NumberValue = count - 2.0
					};
					// syy / count equals sumLnY2 − sumLnY² / n, the total sum of squares, so this
					// cell is the regression sum of squares; column 1 holds the residual sum.
					result[4, 0] = new CalcValue
					{
						NumberValue = syy / count - residual
					};
					result[4, 1] = new CalcValue
					{
						NumberValue = residual
					};
				}
				// The matrix is wrapped in a new range with knownY's owner and returned as the
				// array result.
				CalcRange single = new CalcRange(knownY.Owner, true);
				single.OnArea(result);
				return single;
			}
			// General case: y is one column and x has the same row count, each x column being a
			// variable, or y is one row and x has the same column count, each x row being a
			// variable.
			if ((knownY.ColumnCount == 1 && knownY.RowCount == knownX.RowCount) || (knownY.RowCount == 1 && knownY.ColumnCount == knownX.ColumnCount))
			{
				double[] lnY;
				double[,] xValues;
				int observations;
				int variables;
				if (knownY.ColumnCount == 1)
				{
					// Each observation's variables fill one row of xValues; index k maps to [k /
					// variables, k % variables], so with 2 variables index 3 lands at [1, 1].
					observations = knownX.RowCount;
					variables = knownX.ColumnCount;
					xValues = new double[observations, variables];
					lnY = new double[observations];
					int index = 0;
					knownY.Reset();
					while (knownY.IsNumericValue())
					{
						CalcError yError = context.Error;
						double value;
						if (!NumericExtensions.TryGetDouble(ref yError, knownY, out value))
						{
							context.Error = yError;
							return null;
						}
						context.Error = yError;
						lnY[index] = Math.Log(value);
						index++;
					}
					index = 0;
					knownX.Reset();
					while (knownX.IsNumericValue())
					{
						CalcError xError = context.Error;
						double value;
						if (!NumericExtensions.TryGetDouble(ref xError, knownX, out value))
						{
							context.Error = xError;
							return null;
						}
						context.Error = xError;
						// Any error left in the context, including one set before this read, ends
						// the evaluation.
						if (context.Error != CalcError.None)
						{
							return null;
						}
						xValues[index / variables, index % variables] = value;
						index++;
					}
				}
				else
				{
					// Here each row of x is a variable; index k maps to observation k %
					// observations and variable k / observations, so with 3 observations index 4
					// lands at observation 1 of variable 1.
					observations = knownX.ColumnCount;
					variables = knownX.RowCount;
					xValues = new double[observations, variables];
					lnY = new double[observations];
					int index = 0;
					knownY.Reset();
					while (knownY.IsNumericValue())
					{
						CalcError yError = context.Error;
						double value;
						if (!NumericExtensions.TryGetDouble(ref yError, knownY, out value))
						{
							context.Error = yError;
							return null;
						}
						context.Error = yError;
						lnY[index++] = Math.Log(value);
					}
					index = 0;
					knownX.Reset();
					while (knownX.IsNumericValue())
					{
						CalcError xError = context.Error;
						double value;
						if (!NumericExtensions.TryGetDouble(ref xError, knownX, out value))
						{
							context.Error = xError;
							return null;
						}
						context.Error = xError;
						xValues[index % observations, index / observations] = value;
						index++;
					}
				}
				// normal is the augmented system [X'X | X'lnY], with row and column 0 for the
				// constant term and the right-hand side in the last column. rhs keeps an unreduced
				// copy of that column, plus the sum of lnY² at index variables + 1. inverse starts
				// as the identity and collects the inverse of X'X for the standard errors.
				double[,] normal = new double[variables + 1, variables + 2];
				double[] rhs = new double[variables + 2];
				double[,] inverse = withStats ? new double[variables + 1, variables + 1] : null;
				// Accumulates row 0 (sums of x and of ln y), the symmetric cross-product block and
				// the x·ln y column; rhs copies the right-hand column after each update, and
				// elimination never touches rhs.
				for (int obs = 0; obs < observations; obs++)
				{
					rhs[variables + 1] += lnY[obs] * lnY[obs];
					normal[0, variables + 1] = normal[0, variables + 1] + lnY[obs];
					rhs[0] = normal[0, variables + 1];
					for (int i = 0; i < variables; i++)
					{
						normal[0, i + 1] = normal[0, i + 1] + xValues[obs, i];
						// Column 0 mirrors row 0, keeping the matrix symmetric.
						normal[i + 1, 0] = normal[0, i + 1];
						normal[i + 1, variables + 1] = normal[i + 1, variables + 1] + xValues[obs, i] * lnY[obs];
						rhs[i + 1] = normal[i + 1, variables + 1];
						for (int j = i; j < variables; j++)
						{
							normal[j + 1, i + 1] = normal[j + 1, i + 1] + xValues[obs, i] * xValues[obs, j];
							normal[i + 1, j + 1] = normal[j + 1, i + 1];
						}
					}
				}
				// The constant's own entry is the number of observations, the sum of a column of
				// ones; the loop never adds to it, so it is set afterwards.
				normal[0, 0] = (double)observations;
				if (withStats)
				{
					for (int i = 0; i < variables + 1; i++)
					{
						inverse[i, i] = 1.0;
					}
				}
				if (useConst)
				{
					// Gauss-Jordan elimination over every row including the constant. A lower row
					// is swapped in only when the pivot is exactly zero, and inverse gets the same
					// swap so both stay in step; when no lower row has a nonzero entry the system
					// is singular and the result is #NUM!.
					for (int pivot = 0; pivot < variables + 1; pivot++)
					{
						if (normal[pivot, pivot] == 0.0)
						{
							bool swapped = false;
							for (int row = pivot + 1; !swapped && row < variables + 1; row++)
							{
								if (normal[row, pivot] != 0.0)
								{
									for (int col = 0; col < variables + 2; col++)
									{
										double temp = normal[pivot, col];
										normal[pivot, col] = normal[row, col];
										normal[row, col] = temp;
									}
									if (withStats)
									{
										for (int col = 0; col < variables + 1; col++)
										{
											double temp = inverse[pivot, col];
											inverse[pivot, col] = inverse[row, col];
											inverse[row, col] = temp;
										}
									}
									swapped = true;
								}
							}
							if (!swapped)
							{
								context.Error = CalcError.Num;
								return null;
							}
						}
						// After the pivot row is scaled to 1 and the pivot column is cleared in
						// all other rows, the left block ends as the identity, the last column
						// holds the coefficients in ln space, and inverse holds the inverse of the
						// original matrix.
						double factor = 1.0 / normal[pivot, pivot];
						for (int col = 0; col < variables + 2; col++)
						{
							normal[pivot, col] = normal[pivot, col] * factor;
						}
						if (withStats)
						{
							for (int col = 0; col < variables + 1; col++)
							{
								inverse[pivot, col] = inverse[pivot, col] * factor;
							}
						}
						for (int row = 0; row < variables + 1; row++)
						{
							if (row != pivot)
							{
								factor = -normal[row, pivot];
								for (int col = 0; col < variables + 2; col++)
								{
									normal[row, col] = normal[row, col] + factor * normal[pivot, col];
								}
								if (withStats)
								{
									for (int col = 0; col < variables + 1; col++)
									{
										inverse[row, col] = inverse[row, col] + factor * inverse[pivot, col];
									}
								}
							}
						}
					}
				}
				else
				{
					// Without a constant, row and column 0 take no part in elimination: pivots and
					// columns start at 1.
					for (int pivot = 1; pivot < variables + 1; pivot++)
					{
						if (normal[pivot, pivot] == 0.0)
						{
							bool swapped = false;
							for (int row = pivot + 1; !swapped && row < variables + 1; row++)
							{
								if (normal[row, pivot] != 0.0)
								{
									for (int col = 0; col < variables + 2; col++)
									{
										double temp = normal[pivot, col];
										normal[pivot, col] = normal[row, col];
										normal[row, col] = temp;
									}
									if (withStats)
									{
										for (int col = 0; col < variables + 1; col++)
										{
											double temp = inverse[pivot, col];
											inverse[pivot, col] = inverse[row, col];
											inverse[row, col] = temp;
										}
									}
									swapped = true;
								}
							}
							if (!swapped)
							{
								context.Error = CalcError.Num;
								return null;
							}
						}
						double factor = 1.0 / normal[pivot, pivot];
						for (int col = 1; col < variables + 2; col++)
						{
							normal[pivot, col] = normal[pivot, col] * factor;
						}
						if (withStats)
						{
							for (int col = 1; col < variables + 1; col++)
							{
								inverse[pivot, col] = inverse[pivot, col] * factor;
							}
						}
						for (int row = 1; row < variables + 1; row++)
						{
							if (row != pivot)
							{
								factor = -normal[row, pivot];
								for (int col = 1; col < variables + 2; col++)
								{
									normal[row, col] = normal[row, col] + factor * normal[pivot, col];
								}
								if (withStats)
								{
									for (int col = 1; col < variables + 1; col++)
									{
										inverse[row, col] = inverse[row, col] + factor * inverse[pivot, col];
									}
								}
							}
						}
						// Clearing the constant's coefficient keeps it at 0, so b comes out as e^0
						// = 1 and the constant adds nothing to the residual sum below.
						normal[0, variables + 1] = 0.0;
					}
				}
				// One column per x variable plus one for b, and five rows when statistics are
				// asked for.
				int resultRows = withStats ? 5 : 1;
				int resultCols = variables + 1;
				CalcValue emptyValue = default(CalcValue);
				CellMatrix output = new CellMatrix(resultRows, resultCols, emptyValue, ArrayOptions.Default, AllocationKind.None);
				// Coefficients are written in reverse: with 2 variables, column 0 gets m for the
				// second variable, column 1 gets m for the first, and column 2 gets b.
				for (int col = 0; col < variables + 1; col++)
				{
					output[0, col] = new CalcValue
					{
						NumberValue = Math.Exp(normal[variables - col, variables + 1])
					};
				}
				if (withStats)
				{
					// Total sum of squares in ln space: sum(lnY^2) - (sum lnY)^2 / n with a
					// constant, and sum(lnY^2) without one. Residual sum
					// of squares = sum(lnY^2) - sum(coef_i * rhs_i), using the unreduced
					// right-hand side.
					double totalSquares = useConst ? rhs[variables + 1] - rhs[0] * rhs[0] / (double)observations : rhs[variables + 1];
					double residualSquares = rhs[variables + 1];
					for (int i = 0; i < variables + 1; i++)
					{
						residualSquares -= normal[i, variables + 1] * rhs[i];
					}
					double regressionSquares = totalSquares - residualSquares;
					// Constant ln y values give zero total squares, so r² is stored as #NUM!
					// rather than dividing by zero.
					if (totalSquares == 0.0)
					{
						output[2, 0] = new CalcValue
						{
							ErrorValue = CalcError.Num
						};
					}
					else
					{
						output[2, 0] = new CalcValue
						{
							NumberValue = regressionSquares / totalSquares
						};
					}
					output[4, 0] = new CalcValue
					{
						NumberValue = regressionSquares
					};
					output[4, 1] = new CalcValue
					{
						NumberValue = residualSquares
					};
					if (useConst)
					{
						// Degrees of freedom are observations − variables − 1; when none remain,
						// the standard errors of every coefficient and of the estimate become
						// #NUM!.
						if (observations - variables - 1 == 0)
						{
							output[2, 1] = new CalcValue
							{
								ErrorValue = CalcError.Num
							};
							for (int i = 0; i < variables + 1; i++)
							{
								output[1, i] = new CalcValue
								{
									ErrorValue = CalcError.Num
								};
							}
						}
						else
						{
							// Each coefficient's standard error is sqrt(variance × its diagonal
							// entry of the inverse), stored in the same reversed column order as
							// row 0.
							double variance = residualSquares / (double)(observations - variables - 1);
							for (int i = 0; i < variables + 1; i++)
							{
								output[1, variables - i] = new CalcValue
								{
									NumberValue = Math.Sqrt(variance * inverse[i, i])
								};
							}
							output[2, 1] = new CalcValue
							{
								NumberValue = Math.Sqrt(variance)
							};
						}
						// A zero residual sum would divide by zero in F = df × SSreg / (SSresid ×
						// variables), so #NUM! is stored.
						if (residualSquares == 0.0)
						{
							output[3, 0] = new CalcValue
							{
								ErrorValue = CalcError.Num
							};
						}
						else
						{
							output[3, 0] = new CalcValue
							{
								NumberValue = (double)(observations - variables - 1) * regressionSquares / (residualSquares * (double)variables)
							};
						}
						output[3, 1] = new CalcValue
						{
							NumberValue = (double)(observations - variables - 1)
						};
					}
					else
					{
						// Without a constant one more degree of freedom remains: observations −
						// variables.
						if (observations - variables == 0)
						{
							for (int i = 0; i < variables + 1; i++)
							{
								output[1, i] = new CalcValue
								{
									ErrorValue = CalcError.Num
								};
							}
							output[2, 1] = new CalcValue
							{
								ErrorValue = CalcError.Num
							};
						}
						else
						{
							double variance = residualSquares / (double)(observations - variables);
							// No constant was fitted, so its standard error in the last column is
							// #N/A.
							output[1, variables] = new CalcValue
							{
								ErrorValue = CalcError.NA
							};
							for (int i = 1; i < variables + 1; i++)
							{
								output[1, variables - i] = new CalcValue
								{
									NumberValue = Math.Sqrt(variance * inverse[i, i])
								};
							}
							output[2, 1] = new CalcValue
							{
								NumberValue = Math.Sqrt(variance)
							};
						}
						if (residualSquares == 0.0)
						{
							output[3, 0] = new CalcValue
							{
								ErrorValue = CalcError.Num
							};
						}
						else
						{
							output[3, 0] = new CalcValue
							{
								NumberValue = (double)(observations - variables) * regressionSquares / (residualSquares * (double)variables)
							};
						}
						output[3, 1] = new CalcValue
						{
							NumberValue = (double)(observations - variables)
						};
					}
					// Rows 2 to 4 only use the first two columns; with more than one variable the
					// remaining cells are filled with #N/A.
					for (int row = 2; row < 5; row++)
					{
						for (int col = 2; col < variables + 1; col++)
						{
							output[row, col] = new CalcValue
							{
								ErrorValue = CalcError.NA
							};
						}
					}
				}
				CalcRange range = new CalcRange(knownY.Owner, true);
				range.OnArea(output);
				return range;
			}
			// Shapes that fit neither case, such as a 3x1 y with a 2x2 x, give #NUM!.
			context.Error = CalcError.Num;
			return null;
		}
	}
	/// <summary>
	/// LOGINV and LOGNORM.INV: the inverse of the lognormal cumulative distribution.
	/// </summary>
	internal class LogInvFunction : NumberFunction
	{
		public LogInvFunction() : base(new string[]
		{
			"LOGINV",
			"LOGNORM.INV"
		})
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
			});
		}

		/// <summary>
		/// Deviation ≤ 0 or probability outside (0, 1) gives #NUM!; otherwise it takes the standard
		/// normal quantile z and returns e^(mean + standardDev × z), the exponential of the
		/// matching normal quantile.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double probability = args.GetNumberAt(context, 0);
			double mean = args.GetNumberAt(context, 1);
			double standardDev = args.GetNumberAt(context, 2);
			if (standardDev <= 0.0 || probability <= 0.0 || probability >= 1.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			CalcError calcError = context.Error;
			double z = NormSInvFunction.StandardNormalInverse(ref calcError, probability);
			context.Error = calcError;
			// An error from the quantile returns before Math.Exp runs on the fallback value 0.
			if (context.Error != CalcError.None)
			{
				return 0.0;
			}
			return Math.Exp(mean + standardDev * z);
		}
	}
	/// <summary>
	/// NORMSINV and NORM.S.INV: the quantile of the standard normal distribution.
	/// </summary>
	internal class NormSInvFunction : NumberFunction
	{
		public NormSInvFunction() : base(new string[]
		{
			"NORMSINV",
			"NORM.S.INV"
		})
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double prob = args.GetNumberAt(context, 0);
			// The context's current error is handed in and written back, so the helper does not
			// replace an error that is already pending.
			CalcError calcError = context.Error;
			double result = NormSInvFunction.StandardNormalInverse(ref calcError, prob);
			context.Error = calcError;
			return result;
		}

		/// <summary>
		/// Accepts 0 to 1 inclusive here; InverseNormal then rejects the endpoints 0 and 1 itself.
		/// #NUM! is set only when no error is pending.
		/// </summary>
		public static double StandardNormalInverse(ref CalcError error, double probability)
		{
			if (probability < 0.0 || probability > 1.0)
			{
				if (error == CalcError.None)
				{
					error = CalcError.Num;
				}
				return 0.0;
			}
			return NormInvFunction.InverseNormal(ref error, probability, 0.0, 1.0);
		}
	}
	/// <summary>
	/// NORMINV and NORM.INV: the quantile of a normal distribution with a given mean and deviation.
	/// </summary>
	internal class NormInvFunction : NumberFunction
	{
		public NormInvFunction() : base(new string[]
		{
			"NORMINV",
			"NORM.INV"
		})
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
			});
		}

		/// <summary>
		/// Repeats the steps of InverseNormal below, reporting errors through the context instead
		/// of a ref parameter.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double probability = args.GetNumberAt(context, 0);
			double mean = args.GetNumberAt(context, 1);
			double standardDev = args.GetNumberAt(context, 2);
			if (probability <= 0.0 || 1.0 <= probability || standardDev <= 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			// From here the approximation, tail handling and Newton step are the same as in
			// InverseNormal; see the comments there.
			double offset = probability - 0.5;
			double r;
			double z;
			if (Math.Abs(offset) <= 0.42)
			{
				r = offset * offset;
				z = offset * (((-25.44106049637 * r + 41.39119773534) * r + -18.61500062529) * r + 2.50662823884) / ((((3.13082909833 * r - 21.06224101826) * r + 23.08336743743) * r - 8.4735109309) * r + 1.0);
			}
			else
			{
				r = probability;
				if (offset > 0.0)
				{
					r = 1.0 - probability;
				}
				if (r > 2.220446049250313E-16)
				{
					r = Math.Sqrt(-Math.Log(r));
					z = (((2.32121276858 * r + 4.85014127135) * r + -2.29796479134) * r - 2.78718931138) / ((1.63706781897 * r + 3.54388924762) * r + 1.0);
					if (offset < 0.0)
					{
						z = -z;
					}
				}
				else
				{
					if (r <= 1E-300)
					{
						if (offset < 0.0)
						{
							return double.MinValue;
						}
						return double.MaxValue;
					}
					else
					{
						z = -2.0 * Math.Log(probability);
						r = Math.Log(6.283185307179586 * z);
						r = r / z + (2.0 - r) / (z * z) + (-14.0 + 6.0 * r - r * r) / (2.0 * z * z * z);
						z = Math.Sqrt(z * (1.0 - r));
						if (offset < 0.0)
						{
							z = -z;
						}
						return z;
					}
				}
			}
			double standardized = (z - 0.0) / 1.0;
			double density = 0.3989422804014327 * Math.Exp(-0.5 * standardized * standardized) / 1.0;
			CalcError calcError = CalcError.None;
			double cdf = NormDistFunction.NormalDistribution(ref calcError, z, 0.0, 1.0, true);
			if (calcError != CalcError.None)
			{
				context.Error = calcError;
				return 0.0;
			}
			z -= (cdf - probability) / density;
			return mean + standardDev * z;
		}

		/// <summary>
		/// Gets a standard normal quantile from one of three approximations, chosen by the distance
		/// from 0.5, refines it with one Newton step against the CDF, then scales it by standardDev
		/// and shifts it by mean.
		/// </summary>
		public static double InverseNormal(ref CalcError error, double probability, double mean, double standardDev)
		{
			// The endpoints 0 and 1 and deviations ≤ 0 give #NUM!, set only when no error is
			// pending.
			if (probability <= 0.0 || 1.0 <= probability || standardDev <= 0.0)
			{
				if (error == CalcError.None)
				{
					error = CalcError.Num;
				}
				return 0.0;
			}
			double offset = probability - 0.5;
			double r;
			double z;
			// Central region, probability 0.08 to 0.92: a rational approximation in r = offset²;
			// at probability 0.5 the offset is 0, so z starts at 0.
			if (Math.Abs(offset) <= 0.42)
			{
				r = offset * offset;
				z = offset * (((-25.44106049637 * r + 41.39119773534) * r + -18.61500062529) * r + 2.50662823884) / ((((3.13082909833 * r - 21.06224101826) * r + 23.08336743743) * r - 8.4735109309) * r + 1.0);
			}
			else
			{
				// Tails use the smaller tail mass r = min(p, 1 − p); p = 0.99 gives r = 0.01.
				r = probability;
				if (offset > 0.0)
				{
					r = 1.0 - probability;
				}
				// 2.220446049250313E-16 is the double epsilon; above it a rational approximation
				// in sqrt(−ln r) is used, and the sign comes from the side of 0.5.
				if (r > 2.220446049250313E-16)
				{
					r = Math.Sqrt(-Math.Log(r));
					z = (((2.32121276858 * r + 4.85014127135) * r + -2.29796479134) * r - 2.78718931138) / ((1.63706781897 * r + 3.54388924762) * r + 1.0);
					if (offset < 0.0)
					{
						z = -z;
					}
				}
				else
				{
					// Tail masses at or below 1E-300 return double.MinValue or double.MaxValue,
					// depending on the side, instead of a finite quantile.
					if (r <= 1E-300)
					{
						if (offset < 0.0)
						{
							return double.MinValue;
						}
						return double.MaxValue;
					}
					else
					{
						// The remaining extreme tails use an asymptotic series in z = −2 ln p,
						// with 6.283185307179586 = 2π, and return at once without the Newton step.
						z = -2.0 * Math.Log(probability);
						r = Math.Log(6.283185307179586 * z);
						r = r / z + (2.0 - r) / (z * z) + (-14.0 + 6.0 * r - r * r) / (2.0 * z * z * z);
						z = Math.Sqrt(z * (1.0 - r));
						if (offset < 0.0)
						{
							z = -z;
						}
						return z;
					}
				}
			}
			// density is the standard normal pdf at z; 0.3989422804014327 is 1/sqrt(2π).
			double standardized = (z - 0.0) / 1.0;
			double density = 0.3989422804014327 * Math.Exp(-0.5 * standardized * standardized) / 1.0;
			CalcError cdfError = CalcError.None;
			double cdf = NormDistFunction.NormalDistribution(ref cdfError, z, 0.0, 1.0, true);
			if (cdfError != CalcError.None)
			{
				error = cdfError;
				return 0.0;
			}
			// One Newton step z −= (Φ(z) − p) / φ(z) sharpens the approximation before it is
			// scaled to the requested mean and deviation.
			z -= (cdf - probability) / density;
			return mean + standardDev * z;
		}
	}
	/// <summary>
	/// NORMDIST and NORM.DIST: the normal cumulative distribution or the density.
	/// </summary>
	internal class NormDistFunction : NumberFunction
	{
		public NormDistFunction() : base(new string[]
		{
			"NORMDIST",
			"NORM.DIST"
		})
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Logical)
			});
		}

		/// <summary>
		/// Deviation ≤ 0 gives #NUM!. When cumulative, x is standardized and passed to
		/// NormSDistFunction.Cdf; otherwise the density is returned, which at x = mean with
		/// deviation 1 is 1/sqrt(2π) ≈ 0.3989.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double num = args.GetNumberAt(context, 0);
			double mean = args.GetNumberAt(context, 1);
			double standardDev = args.GetNumberAt(context, 2);
			bool cumulative = args.GetLogicalAt(context, 3);
			if (standardDev <= 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			if (cumulative)
			{
				CalcError calcError = context.Error;
				double result = NormSDistFunction.Cdf(ref calcError, (num - mean) / standardDev);
				context.Error = calcError;
				return result;
			}
			return Math.Exp(-(num - mean) * (num - mean) / (2.0 * standardDev * standardDev)) / (Math.Sqrt(6.283185307179586) * standardDev);
		}

		/// <summary>
		/// Static form used by InverseNormal; sets #NUM! only when no error is pending.
		/// </summary>
		public static double NormalDistribution(ref CalcError error, double x, double mean, double standardDev, bool cumulative)
		{
			if (standardDev <= 0.0)
			{
				if (error == CalcError.None)
				{
					error = CalcError.Num;
				}
				return 0.0;
			}
			if (cumulative)
			{
				return NormSDistFunction.Cdf(ref error, (x - mean) / standardDev);
			}
			return Math.Exp(-(x - mean) * (x - mean) / (2.0 * standardDev * standardDev)) / (Math.Sqrt(6.283185307179586) * standardDev);
		}
	}
	/// <summary>
	/// LOGNORMDIST: the lognormal cumulative distribution.
	/// </summary>
	internal class LogNormDistFunction : NumberFunction
	{
		public LogNormDistFunction() : base(new string[]
		{
			"LOGNORMDIST"
		})
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
			});
		}

		/// <summary>
		/// x ≤ 0 has no logarithm and deviation ≤ 0 is invalid, so both give #NUM!; otherwise it
		/// returns the standard normal CDF of (ln x − mean) / deviation.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double num = args.GetNumberAt(context, 0);
			double mean = args.GetNumberAt(context, 1);
			double standardDev = args.GetNumberAt(context, 2);
			if (num <= 0.0 || standardDev <= 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			CalcError calcError = context.Error;
			double result = NormSDistFunction.Cdf(ref calcError, (Math.Log(num) - mean) / standardDev);
			context.Error = calcError;
			return result;
		}
	}
	/// <summary>
	/// MAXA: the largest value over all arguments, read with GetNumberOrZero(…, true).
	/// </summary>
	internal class MaxAFunction : NumberFunction
	{
		public MaxAFunction() : base(new string[]
		{
			"MAXA"
		})
		{
			this.VariableArguments = new OperandList(new ArgumentValueFlags[]
			{
				ArgumentValueFlags.Value
			});
		}

		/// <summary>
		/// Errors go into a fresh local and are copied to the context only when one occurred.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcError calcError = CalcError.None;
			CalcReferenceBase[] values = args.EvaluateFrom(context, 0);
			double result = MaxAFunction.MaxOfValues(ref calcError, values);
			if (calcError != CalcError.None)
			{
				context.Error = calcError;
			}
			return result;
		}

		/// <summary>
		/// NaN marks that nothing has been found yet, so arguments with no usable value give 0.
		/// Null references and NaN readings are skipped, and after a usable reading a pending error
		/// stops the search with 0.
		/// </summary>
		public static double MaxOfValues(ref CalcError error, CalcReferenceBase[] values)
		{
			double max = double.NaN;
			foreach (CalcReferenceBase reference in values)
			{
				if (reference != null)
				{
					double current = reference.GetNumberOrZero(ref error, true);
					if (!double.IsNaN(current))
					{
						if (double.IsNaN(max) || max < current)
						{
							max = current;
						}
						if (error != CalcError.None)
						{
							return 0.0;
						}
					}
				}
			}
			if (!double.IsNaN(max))
			{
				return max;
			}
			return 0.0;
		}
	}
	/// <summary>
	/// MAX: the same as MAXA except that GetNumberOrZero is called with false.
	/// </summary>
	internal class MaxFunction : NumberFunction
	{
		public MaxFunction() : base(new string[]
		{
			"MAX"
		})
		{
			this.VariableArguments = new OperandList(new ArgumentValueFlags[]
			{
				ArgumentValueFlags.Value
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcError calcError = CalcError.None;
			CalcReferenceBase[] values = args.EvaluateFrom(context, 0);
			double result = MaxFunction.MaxOfNumbers(ref calcError, values);
			if (calcError != CalcError.None)
			{
				context.Error = calcError;
			}
			return result;
		}

		/// <summary>
		/// Same loop as MaxOfValues, differing only in the flag passed to GetNumberOrZero.
		/// </summary>
		public static double MaxOfNumbers(ref CalcError error, CalcReferenceBase[] values)
		{
			double max = double.NaN;
			foreach (CalcReferenceBase reference in values)
			{
				if (reference != null)
				{
					double current = reference.GetNumberOrZero(ref error, false);
					if (!double.IsNaN(current))
					{
						if (double.IsNaN(max) || max < current)
						{
							max = current;
						}
						if (error != CalcError.None)
						{
							return 0.0;
						}
					}
				}
			}
			if (!double.IsNaN(max))
			{
				return max;
			}
			return 0.0;
		}
	}
	/// <summary>
	/// MINA: the smallest value over all arguments.
	/// </summary>
	internal class MinAFunction : NumberFunction
	{
		public MinAFunction() : base(new string[]
		{
			"MINA"
		})
		{
			this.VariableArguments = new OperandList(new ArgumentValueFlags[]
			{
				ArgumentValueFlags.Value
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcError calcError = CalcError.None;
			double result = MinAFunction.MinOfValues(ref calcError, args.EvaluateFrom(context, 0));
			if (calcError != CalcError.None)
			{
				context.Error = calcError;
			}
			return result;
		}

		/// <summary>
		/// Mirrors MaxOfValues with the comparison reversed, reading through GetNumberOrDefault(…,
		/// true); no usable value gives 0.
		/// </summary>
		public static double MinOfValues(ref CalcError error, CalcReferenceBase[] values)
		{
			double min = double.NaN;
			foreach (CalcReferenceBase reference in values)
			{
				if (reference != null)
				{
					double current = reference.GetNumberOrDefault(ref error, true);
					if (!double.IsNaN(current))
					{
						if (double.IsNaN(min) || min > current)
						{
							min = current;
						}
						if (error != CalcError.None)
						{
							return 0.0;
						}
					}
				}
			}
			if (!double.IsNaN(min))
			{
				return min;
			}
			return 0.0;
		}
	}
	/// <summary>
	/// MEDIAN over all arguments.
	/// </summary>
	internal class MedianFunction : NumberFunction
	{
		public MedianFunction() : base(new string[]
		{
			"MEDIAN"
		})
		{
			this.VariableArguments = new OperandList(new ArgumentValueFlags[]
			{
				ArgumentValueFlags.Value
			});
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcError calcError = CalcError.None;
			double result = MedianFunction.MedianOf(ref calcError, args.EvaluateFrom(context, 0));
			if (calcError != CalcError.None)
			{
				context.Error = calcError;
			}
			return result;
		}

		/// <summary>
		/// Collects the numbers, sorts them and takes the middle one, or the mean of the two middle
		/// ones for an even count.
		/// </summary>
		public static double MedianOf(ref CalcError error, CalcReferenceBase[] values)
		{
			if (values == null)
			{
				error = CalcError.Value;
				return 0.0;
			}
			System.Collections.Generic.List<double> list = new System.Collections.Generic.List<double>();
			for (int i = 0; i < values.Length; i++)
			{
				CalcReferenceBase reference = values[i];
				// A null argument counts as 0.
				if (reference == null)
				{
					list.Add(0.0);
				}
				else if (reference.HasSingleArea)
				{
					reference.Reset();
					while (reference.IsNumericValue())
					{
						CalcValue value = reference.GetValue();
						// Logical values are skipped only when they come from a cell reference;
						// only numbers are added, and the first error value stops the scan.
						if (reference.RefKind != ReferenceKind2.Reference || value.Type != ValueKind2.Logical)
						{
							if (value.RawType == ValueKind2.Number)
							{
								list.Add(value.NumberValue);
							}
							else if (value.RawType == ValueKind2.Error)
							{
								if (error == CalcError.None)
								{
									error = value.ErrorValue;
								}
								return 0.0;
							}
						}
					}
				}
				else if (reference.RefKind != ReferenceKind2.Reference || reference.ValueType != ValueKind2.Logical)
				{
					double num;
					if (!NumericExtensions.TryGetDouble(ref error, reference, out num))
					{
						return 0.0;
					}
					list.Add(num);
				}
			}
			list.Sort();
			// Nothing collected gives #NUM!.
			if (list.Count == 0)
			{
				error = CalcError.Num;
				return 0.0;
			}
			// Example: 1, 3, 4, 9 gives (3 + 4) / 2 = 3.5, while 1, 3, 9 gives 3.
			if (list.Count % 2 == 0)
			{
				return (list[list.Count / 2 - 1] + list[list.Count / 2]) / 2.0;
			}
			return list[list.Count / 2];
		}
	}
	/// <summary>
	/// NEGBINOMDIST: the probability of a given number of failures before a given number of
	/// successes.
	/// </summary>
	internal class NegBinomDistFunction : NumberFunction
	{
		public NegBinomDistFunction() : base(new string[]
		{
			"NEGBINOMDIST"
		})
		{
			this.FixedArguments = new OperandList(new Operand[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number)
			});
		}

		/// <summary>
		/// Returns C(f + s − 1, s − 1) × p^s × (1 − p)^f; for example, f = 2, s = 1, p = 0.5 gives
		/// 1 × 0.5 × 0.25 = 0.125. A p outside [0, 1) or f + s − 1 ≤ 0 gives #NUM!.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double failures = args.GetNumberAt(context, 0);
			double successes = args.GetNumberAt(context, 1);
			double probability = args.GetNumberAt(context, 2);
			if (probability < 0.0 || probability >= 1.0 || failures + successes - 1.0 <= 0.0)
			{
				context.Error = CalcError.Num;
				return 0.0;
			}
			CalcError calcError = context.Error;
			// An error from ComputeCombin is passed on through the context, but the product is
			// still returned.
			double combinations = CombinFunction.ComputeCombin(ref calcError, failures + successes - 1.0, successes - 1.0);
			context.Error = calcError;
			double successPart = Math.Pow(probability, successes);
			double failurePart = Math.Pow(1.0 - probability, failures);
			return combinations * successPart * failurePart;
		}
	}
}
