/*
 * Evaluates a set of worksheet math functions (logarithms, matrix algebra, rounding, random
 * numbers, powers, products, Roman numerals and series). Each class passes its function name to
 * its base constructor and declares the shape of its operands through FixedArguments or
 * VariableArguments. Its evaluation override then reads those operands through ArgumentReader.
 * Failures are reported by setting context.Error and returning 0, an empty string or null, so
 * callers must check the error and not the value. Matrix and random-array results are built as
 * CalcRange objects. ComputePower, ComputeProduct and RoundDigits are static so other code can
 * call them directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
	class LcmFunction : NumberFunction
	{
		public LcmFunction() : base(new[] { "LCM" }) { VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value }); }

		/// <summary>
		/// Walks every argument and every cell of a single-area argument, folding each positive
		/// value into the running result. A zero input ends the evaluation at once with 0, and
		/// later arguments are not read. An argument that yields no numbers leaves the result
		/// untouched, so a call where every value is empty returns the starting value 1.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			ArgumentReader values = args.SliceFrom(0);
			long lcm = 1;
			CalcError error = context.Error;
			for (int i = 0; i < values.Count; i++)
			{
				CalcReferenceBase arg = values.EvaluateAt(context, i);
				// A reference spanning several areas is rejected as a whole with #VALUE, before
				// any of its cells are read.
				if (arg.RefKind == ReferenceKind2.Reference && arg.AreaCount > 1)
				{
					context.Error = CalcError.Value;
					return 0;
				}
				// A single area is read cell by cell. Any other argument is handled once in the
				// else branch below, using the same rules: logicals give #VALUE, empties are
				// skipped, negatives give #NUM and zero gives 0.
				if (arg.HasSingleArea)
				{
					arg.Reset();
					while (arg.IsNumericValue())
					{
						if (arg.ValueType == ValueKind2.Logical)
						{
							context.Error = CalcError.Value;
							return 0;
						}
						else if (arg.ValueType != ValueKind2.Empty)
						{
							// error starts as the context's current error and is written back on
							// success, so a code that TryGetDouble reports alongside a number is
							// kept.
							if (NumericExtensions.TryGetDouble(ref error, arg, out var number))
							{
								context.Error = error;
								if (number < 0)
								{
									context.Error = CalcError.Num;
									return 0;
								}
								if (number == 0)
								{
									return 0;
								}
								// Dividing by the RENLABEX before multiplying keeps the running value
								// as small as possible. The inputs are truncated to long, so 2.9
								// counts as 2. The product is not checked for overflow.
								lcm /= ArithmeticHelpers.Renlabex(lcm, (long)number);
								lcm *= (long)number;
							}
							else
							{
								// When the conversion fails without naming an error, #VALUE is
								// used, so a failure always ends with some error set.
								if (error == CalcError.None)
								{
									error = CalcError.Value;
								}
								context.Error = error;
								return 0;
							}
						}
					}
				}
				else
				{
					// A single value follows the same rules as one cell of an area.
					if (arg.ValueType == ValueKind2.Logical)
					{
						context.Error = CalcError.Value;
						return 0;
					}
					else if (arg.ValueType != ValueKind2.Empty)
					{
						if (NumericExtensions.TryGetDouble(ref error, arg, out var number))
						{
							context.Error = error;
							if (number < 0)
							{
								context.Error = CalcError.Num;
								return 0;
							}
							if (number == 0)
							{
								return 0;
							}
							lcm /= ArithmeticHelpers.Renlabex(lcm, (long)number);
							lcm *= (long)number;
						}
						else
						{
							if (error == CalcError.None)
							{
								error = CalcError.Value;
							}
							context.Error = error;
							return 0;
						}
					}
				}
			}
			return lcm;
		}
	}

	class LnFunction : NumberFunction
	{
		public LnFunction() : base(new[] { "LN" }) { this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double m = args.GetNumberAt(context, 0);
			// The logarithm has no real value at zero or below, so those inputs give #NUM instead
			// of reaching Math.Log.
			if (m <= 0)
			{
				context.Error = CalcError.Num;
				return 0;
			}
			return Math.Log(m);
		}
	}

	class Log10Function : NumberFunction
	{
		public Log10Function() : base(new[] { "LOG10" }) { this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double m = args.GetNumberAt(context, 0);
			if (m <= 0)
			{
				context.Error = CalcError.Num;
				return 0;
			}
			return Math.Log10(m);
		}
	}

	class LogFunction : NumberFunction
	{
		public LogFunction() : base(new[] { "LOG" })
		{
			// The second operand carries a default of 10, so LOG(100) is taken in base 10 and
			// gives 2.
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 10, false, false) });
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double n = args.GetNumberAt(context, 0);
			double m = args.GetNumberAt(context, 1);
			if (n <= 0 || m <= 0)
			{
				context.Error = CalcError.Num;
				return 0;
			}
			// A base of 1 makes the divisor ln(1) zero, so it is reported as #DIV/0 and not as
			// #NUM.
			if (m == 1)
			{
				context.Error = CalcError.Div0;
				return 0;
			}
			// Rounding to 15 significant digits removes floating noise from the base change, so
			// LOG(8,2) yields exactly 3.
			return NumericExtensions.RoundTo15Digits(Math.Log(n, m));
		}
	}

	class MatrixDeterminantFunction : NumberFunction
	{
		public MatrixDeterminantFunction() : base(new[] { "MDETERM" })
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Value, 1);
			this.IsRangeResult = true;
		}

		/// <summary>
		/// Computes the determinant by Gaussian elimination on an n×n copy of the range, tracking
		/// sign changes caused by row swaps.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase arg = args.EvaluateAt(context, 0);
			if (arg == null) throw new ArgumentException("value");
			// Only one square area is accepted. A 2×3 range, for example, fails with #VALUE.
			if (arg.AreaCount > 1 || arg.RowCount != arg.ColumnCount)
			{
				context.Error = CalcError.Value;
				return 0;
			}
			var n = arg.RowCount;
			var data = new double[n, n];
			arg.Reset();
			int i = 0;
			// Cells fill data in row-major order: with n = 3, the fifth value (i = 4) goes to
			// data[1, 1]. An error cell passes its own code through, and any other non-number
			// gives #VALUE.
			while (arg.IsNumericValue())
			{
				CalcValue v = arg.GetValue();
				if (v.Type == ValueKind2.Error)
				{
					context.Error = v.ErrorValue;
					return 0;
				}
				else if (v.Type != ValueKind2.Number)
				{
					context.Error = CalcError.Value;
					return 0;
				}
				else
				{
					data[i / n, i % n] = v.NumberValue;
					i++;
				}
			}
			var det = 1d;
			// The last pivot needs no elimination below it, so the loop stops at n - 2.
			for (var p = 0; p < n - 1; p++)
			{
				// A zero pivot is replaced by the first row below it with a nonzero entry in the
				// same column. Each swap negates the determinant.
				if (data[p, p] == 0)
				{
					var swapped = false;
					for (var k = p + 1; !swapped && k < n; k++)
					{
						if (data[k, p] != 0)
						{
							// Columns left of p are already zero in both rows, so the swap starts
							// at column p.
							for (var i2 = p; i2 < n; i2++)
							{
								var d = data[p, i2];
								data[p, i2] = data[k, i2];
								data[k, i2] = d;
							}
							det *= -1;
							swapped = true;
						}
					}
					// No nonzero entry remains in the column, so the matrix is singular and its
					// determinant is 0.
					if (!swapped) return 0;
				}
				// Subtracting multiples of the pivot row clears column p below the diagonal
				// without changing the determinant.
				for (var k = p + 1; k < n; k++)
				{
					if (data[k, p] != 0)
					{
						var a2 = data[k, p] / data[p, p];
						for (int j = p; j < n; j++) data[k, j] -= a2 * data[p, j];
					}
				}
			}
			// The matrix is now upper triangular, so the determinant is the signed product of the
			// diagonal. For [[0,2],[3,4]], one swap gives [[3,4],[0,2]], and -1·3·2 = -6.
			for (var k = 0; k < n; k++) det *= data[k, k];
			return det;
		}
	}

	class MatrixInverseFunction : GrapeCity.Documents.Excel.ValueFunction
	{
		public MatrixInverseFunction() : base(new[] { "MINVERSE" })
		{
			this.FixedArguments = new OperandList(ArgumentValueFlags.Value, 1);
			this.IsRangeResult = true;
		}

		/// <summary>
		/// Inverts a square matrix by Gauss-Jordan elimination. Every row operation on data is
		/// mirrored on data2, which starts as the identity and ends as the inverse.
		/// </summary>
		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase arg = args.EvaluateAt(context, 0);
			if (arg == null) throw new ArgumentException("value");
			// Only squareness is checked here. A non-square range gives #VALUE.
			if (arg.RowCount != arg.ColumnCount)
			{
				context.Error = CalcError.Value;
				return null;
			}
			var n = arg.RowCount;
			var data = new double[n, n];
			var data2 = new double[n, n];
			arg.Reset();
			for (int i = 0; i < n; i++)
				for (int j = 0; j < n; j++)
				{
					// Cells are read by position. An error cell passes its code through and any
					// other non-number, including an empty cell, gives #VALUE.
					var v = arg.GetCell(i, j);
					if (v.Type == ValueKind2.Error)
					{
						context.Error = v.ErrorValue;
						return null;
					}
					else if (v.Type != ValueKind2.Number)
					{
						context.Error = CalcError.Value;
						return null;
					}
					else
					{
						data[i, j] = v.NumberValue;
						data2[i, j] = i == j ? 1 : 0;
					}
				}
			// Unlike the determinant, every column is pivoted, because the inverse needs the whole
			// diagonal nonzero.
			for (var p = 0; p < n; p++)
			{
				if (data[p, p] == 0)
				{
					var swapped = false;
					for (var k = p + 1; !swapped && k < n; k++)
					{
						if (data[k, p] != 0)
						{
							for (var i2 = p; i2 < n; i2++)
							{
								var d = data[p, i2];
								data[p, i2] = data[k, i2];
								data[k, i2] = d;
							}
							// The data2 rows are swapped across all columns, because the identity
							// part has entries left of column p.
							for (var i2 = 0; i2 < n; i2++)
							{
								var d = data2[p, i2];
								data2[p, i2] = data2[k, i2];
								data2[k, i2] = d;
							}
							swapped = true;
						}
					}
					// No usable pivot exists, so the matrix is singular and cannot be inverted.
					// This is reported as #NUM.
					if (!swapped)
					{
						context.Error = CalcError.Num;
						return null;
					}
				}
				// Column p is cleared in every other row, above as well as below, leaving data
				// diagonal once the loop ends.
				for (int k = 0; k < n; k++)
				{
					if (k != p && data[k, p] != 0)
					{
						var a2 = data[k, p] / data[p, p];
						for (int j = p; j < n; j++) data[k, j] -= a2 * data[p, j];
						for (int j = 0; j < n; j++) data2[k, j] -= a2 * data2[p, j];
					}
				}
			}
			// Dividing each row by its diagonal entry turns data into the identity, and with it
			// data2 into the inverse. For [[2,0],[0,4]], this gives [[0.5,0],[0,0.25]].
			for (int i = 0; i < n; i++)
			{
				var a3 = data[i, i];
				for (int j = 0; j < n; j++)
				{
					data2[i, j] /= a3;
				}
			}

			// The inverse is returned as a new range owned by the same owner as the input.
			var result = new CalcRange(arg.Owner, true);
			result.SetNumbers(data2);
			return result;
		}
	}


	class MatrixMultiplyFunction : GrapeCity.Documents.Excel.ValueFunction
	{
		public MatrixMultiplyFunction() : base(new[] { "MMULT" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value) });
			this.IsRangeResult = true;
		}

		/// <summary>
		/// Multiplies two ranges read cell by cell into arrays. An A of r×k times a B of k×c gives
		/// an r×c result.
		/// </summary>
		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase argArray = args.EvaluateAt(context, 0);
			CalcReferenceBase argArrayB = args.EvaluateAt(context, 1);
			if (argArray == null || argArrayB == null) throw new ArgumentException("arrayA or arrayB");
			int rowCountA = argArray.RowCount;
			int columnCountA = argArray.ColumnCount;
			int rowCountB = argArrayB.RowCount;
			int columnCountB = argArrayB.ColumnCount;
			// The inner dimensions must match. A 2×3 range times a 2×2 range fails with #VALUE.
			if (columnCountA != rowCountB)
			{
				context.Error = CalcError.Value;
				return null;
			}

			double[,] arrayA = new double[rowCountA, columnCountA];
			double[,] arrayB = new double[rowCountB, columnCountB];
			double[,] arrayC = new double[rowCountA, columnCountB];
			// Every cell must be a number: an error cell passes its code through, and text,
			// logicals or empty cells give #VALUE.
			for (int r0 = 0; r0 < rowCountA; r0++)
			{
				for (int c0 = 0; c0 < columnCountA; c0++)
				{
					CalcValue v = argArray.GetCell(r0, c0);
					if (v.Type == ValueKind2.Error)
					{
						context.Error = v.ErrorValue;
						return null;
					}
					else if (v.Type != ValueKind2.Number)
					{
						context.Error = CalcError.Value;
						return null;
					}
					else arrayA[r0, c0] = v.NumberValue;
				}
			}
			for (int r1 = 0; r1 < rowCountB; r1++)
			{
				for (int c1 = 0; c1 < columnCountB; c1++)
				{
					CalcValue v = argArrayB.GetCell(r1, c1);
					if (v.Type == ValueKind2.Error)
					{
						context.Error = v.ErrorValue;
						return null;
					}
					else if (v.Type != ValueKind2.Number)
					{
						context.Error = CalcError.Value;
						return null;
					}
					else arrayB[r1, c1] = v.NumberValue;
				}
			}

			// Each result cell is the dot product of row r of A with column c of B. For example,
			// [1,2]·[[3],[4]] = 1·3 + 2·4 = 11.
			for (int r = 0; r < rowCountA; r++)
				for (int c = 0; c < columnCountB; c++)
				{
					double value = 0;
					for (int ix = 0; ix < rowCountB; ix++)
					{
						value += arrayA[r, ix] * arrayB[ix, c];
					}
					arrayC[r, c] = value;
				}

			var result = new CalcRange(argArray.Owner, true);
			result.SetNumbers(arrayC);
			return result;
		}
	}


	class ModFunction : NumberFunction
	{
		public ModFunction() : base(new[] { "MOD" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double n = args.GetNumberAt(context, 0);
			double m = args.GetNumberAt(context, 1);
			// A zero divisor gives #DIV/0 before any division happens.
			if (m == 0)
			{
				context.Error = CalcError.Div0;
				return 0;
			}
			// Flooring the quotient makes the result take the divisor's sign. For MOD(-7,3),
			// floor(-2.33) = -3 and -7 - 3·(-3) = 2. For MOD(7,-3), the result is -2.
			return n - m * NumericExtensions.FloorWithTolerance(n / m);
		}
	}

	class MRoundFunction : NumberFunction
	{
		public MRoundFunction() : base(new[] { "MROUND" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
		}

		/// <summary>
		/// Rounds the number to the nearest multiple, with halves going up in magnitude. Both
		/// operands must be single values.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase numberArg = args.EvaluateAt(context, 0);
			if (!ArithmeticHelpers.IsScalarValue(numberArg))
			{
				context.Error = CalcError.Value;
				return 0;
			}

			CalcReferenceBase multipleArg = args.EvaluateAt(context, 1);
			if (!ArithmeticHelpers.IsScalarValue(multipleArg))
			{
				context.Error = CalcError.Value;
				return 0;
			}

			double d0 = numberArg.EvaluateNumber(context);
			double d1 = multipleArg.EvaluateNumber(context);

			// Either conversion may have set an error, so both are checked together once they have
			// been read.
			if (context.Error != CalcError.None) return 0;

			// A zero number or a zero multiple returns 0 without checking signs.
			if (d0 == 0 || d1 == 0) return 0;

			// Operands with opposite signs have no valid multiple, so they give #NUM.
			if (d0 < 0 && d1 > 0 || d1 < 0 && d0 > 0)
			{
				context.Error = CalcError.Num;
				return 0;
			}

			// For MROUND(10,3), 10/3 + 0.5 = 3.83 floors to 3, giving 9. For MROUND(-10,-3), the
			// quotient is positive too, giving -9.
			return NumericExtensions.FloorWithTolerance(d0 / d1 + 0.5) * d1;
		}
	}

	class MultinomialFunction : NumberFunction
	{
		public MultinomialFunction() : base(new[] { "MULTINOMIAL" }) { VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value }); }

		/// <summary>
		/// Returns (Σa)! / Π(a!) over all values. For example, 2 and 3 give 5!/(2!·3!) = 120/12 =
		/// 10.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase[] values = args.EvaluateFrom(context, 0);
			if (values == null || values.Length < 1) throw new ArgumentException("values");
			long vsum = 0;
			double vdenom = 1;

			for (int u = 0; u < values.Length; u++)
			{
				if (values[u].HasSingleArea)
				{
					var res = values[u];
					res.Reset();
					var resvalue = new System.Collections.Generic.List<double>();
					while (res.IsNumericValue())
					{
						// A logical or non-scalar cell anywhere in the area gives #VALUE before
						// any factorial is taken.
						if (ArithmeticHelpers.IsNonScalarOrLogical(res))
						{
							context.Error = CalcError.Value;
							return 0;
						}
						CalcError error = 0;
						if (NumericExtensions.TryGetDouble(ref error, res, out var t))
						{
							resvalue.Add(t);
						}
						else
						{
							if (error == CalcError.None) context.Error = CalcError.Value;
							else context.Error = error;
							return 0;
						}
					}

					// The area's values are collected first and range-checked afterwards, so a
					// conversion error in a later cell takes precedence over an out-of-range
					// earlier one.
					foreach (var t in resvalue)
					{
						if (t < 0 || 170 < t)
						{
							context.Error = CalcError.Num;
							return 0;
						}
						else
						{
							// Values are truncated to whole numbers, so 2.9 counts as 2 both in
							// the sum and in its factorial.
							vsum = vsum + (long)t;
							vdenom = vdenom * NumericExtensions.Factorial((long)t);
						}
					}
				}
				else
				{
					if (ArithmeticHelpers.IsNonScalarOrLogical(values[u]))
					{
						context.Error = CalcError.Value;
						return 0;
					}
					else
					{
						CalcError error = 0;
						if (NumericExtensions.TryGetDouble(ref error, values[u], out var t))
						{
							if (t < 0 || 170 < t)
							{
								context.Error = CalcError.Num;
								return 0;
							}
							else
							{
								vsum = vsum + (long)t;
								vdenom = vdenom * NumericExtensions.Factorial((long)t);
							}
						}
						else
						{
							if (error == CalcError.None) context.Error = CalcError.Value;
							else context.Error = error;
							return 0;
						}
					}
				}
			}

			// The total is checked against the same 0..170 range as each single value, before its
			// factorial is taken.
			if (vsum < 0 || 170 < vsum)
			{
				context.Error = CalcError.Num;
				return 0;
			}

			return NumericExtensions.Factorial(vsum) / vdenom;
		}
	}

	class OddFunction : NumberFunction
	{
		public OddFunction() : base(new[] { "ODD" }) { this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			// Rounds away from zero to the next odd integer. For example, 2.5 becomes 3, 2 becomes
			// 3, -2 becomes -3, and 0 becomes 1.
			double n = args.GetNumberAt(context, 0);
			if (n < 0)
			{
				n = NumericExtensions.FloorWithTolerance(n);
				if (n % 2 == 0) n--;
			}
			else
			{
				n = NumericExtensions.CeilingWithTolerance(n);
				if (n % 2 == 0) n++;
			}
			return n;
		}
	}

	class PiFunction : NumberFunction
	{
		public PiFunction() : base(new[] { "PI" }) { }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args) { return Math.PI; }
	}

	class PowerFunction : NumberFunction
	{
		public PowerFunction() : base(new[] { "POWER" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			return Evaluate(context, args);
		}

		/// <summary>
		/// Reads base and exponent and delegates to ComputePower.
		/// </summary>
		public static double Evaluate(EvalContext context, ArgumentReader args)
		{
			double m = args.GetNumberAt(context, 0);
			double n = args.GetNumberAt(context, 1);
			// The context's current error is passed in and written back, so an existing error
			// survives unless ComputePower records a new one.
			var errDiv0 = context.Error;
			var ret = ComputePower(m, n, ref errDiv0);
			context.Error = errDiv0;
			return ret;
		}

		/// <summary>
		/// Returns value raised to power, or 0 with error set. The error is only ever overwritten,
		/// never cleared.
		/// </summary>
		public static double ComputePower(double value, double power, ref CalcError error)
		{
			// The power is computed with |power|, and the reciprocal is taken afterwards for
			// negative powers. Math.Pow returns NaN for inputs with no real
			// result.
			double d = Math.Pow(value, Math.Abs(power));
			// A negative base with a fractional exponent, such as (-8)^(1/3), has no real result
			// and gives #NUM.
			if (double.IsNaN(d))
			{
				error = CalcError.Num;
				return 0;
			}
			if (power <= 0)
			{
				// Any nonzero value to the power 0 is 1, but 0^0 gives #NUM.
				if (power == 0)
				{
					if (value != 0) return 1;
					error = CalcError.Num;
					return 0;
				}
				// A zero base with a negative exponent would need a division by zero, so it gives
				// #DIV/0.
				if (d == 0)
				{
					error = CalcError.Div0;
					return 0;
				}
				// When value^|power| is finite, its reciprocal is taken: POWER(2,-3) = 1/8 =
				// 0.125. When it overflowed, Math.Pow is called directly with the negative
				// exponent instead.
				if (Math.Abs(d) < double.MaxValue)
				{
					d = 1 / d;
				}
				else
				{
					d = Math.Pow(value, power);
				}
			}

			var an = Math.Abs(d);
			// An infinite result gives #NUM.
			if (an > double.MaxValue)
			{
				error = CalcError.Num;
				return 0;
			}

			// Results whose magnitude is below this threshold are returned as 0.
			if (an >= 2.2250738585072014e-308)
			{
				return d;
			}

			return 0;
		}
	}

	class ProductFunction : NumberFunction
	{
		public ProductFunction() : base(new[] { "PRODUCT" }) { VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value }); }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcError code = CalcError.None;
			double r = ComputeProduct(context, ref code, args.EvaluateFrom(context, 0));
			if (code != CalcError.None) context.Error = code;
			return r;
		}

		/// <summary>
		/// Multiplies every number found in values. It returns 0 at once if error is already set on
		/// entry.
		/// </summary>
		public static double ComputeProduct(EvalContext context, ref CalcError error, CalcReferenceBase[] values)
		{
			if (error != CalcError.None) return 0;

			double p = 1;
			bool any = false;

			for (int u = 0; u < values.Length; u++)
			{
				var r = values[u];
				if (r != null)
				{
					// A volatile argument is evaluated as one number, and its failure is detected
					// through context.Error rather than error.
					if (r.IsVolatile)
					{
						p *= r.EvaluateNumber(context);
						if (context.Error != CalcError.None) return 0;
						any = true;
					}
					else
					{
						// A non-volatile argument's own error stops the product. Otherwise its
						// numbers are multiplied in as TryGetNumber yields them.
						error = r.GetError(false);
						if (error != CalcError.None) return 0;
						r.Reset();
						while (r.TryGetNumber(out var number))
						{
							p *= number;
							any = true;
						}
					}
				}
			}

			// When no number was found, the result is 0 rather than the empty product 1.
			if (any) return p;

			return 0;
		}
	}

	class QuotientFunction : NumberFunction
	{
		public QuotientFunction() : base(new[] { "QUOTIENT" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
		}

		/// <summary>
		/// Divides and truncates toward zero. Both operands must be single values.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			CalcReferenceBase numeratorArg = args.EvaluateAt(context, 0);
			CalcReferenceBase denominatorArg = args.EvaluateAt(context, 1);
			if (!ArithmeticHelpers.IsScalarValue(numeratorArg) || !ArithmeticHelpers.IsScalarValue(denominatorArg))
			{
				context.Error = CalcError.Value;
				return 0;
			}

			double d0 = numeratorArg.EvaluateNumber(context);
			double d1 = denominatorArg.EvaluateNumber(context);

			if (context.Error != CalcError.None) return 0;

			if (d1 == 0)
			{
				context.Error = CalcError.Div0;
				return 0;
			}

			// The int cast drops the fraction toward zero, so QUOTIENT(-7,2) = -3.5 gives -3.
			return (int)(d0 / d1);
		}
	}

	class RadiansFunction : NumberFunction
	{
		public RadiansFunction() : base(new[] { "RADIANS" }) { this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double n = args.GetNumberAt(context, 0);
			// For example, 180 degrees gives π.
			return Math.PI * n / 180;
		}
	}

	class RandBetweenFunction : NumberFunction
	{
		public RandBetweenFunction() : base(new[] { "RANDBETWEEN" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
			this.IsVolatile2 = true;
		}

		/// <summary>
		/// Returns a random integer between the bottom and top bounds, both included.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double n = ArithmeticHelpers.GetSingleValue(context, args, 0);
			double index = ArithmeticHelpers.GetSingleValue(context, args, 1);
			// Errors from either bound are checked together once both have been read.
			if (context.Error != CalcError.None) return 0;
			// The order is checked on the raw values, before any rounding.
			if (index < n)
			{
				context.Error = CalcError.Num;
				return 0;
			}
			// The bottom bound is moved to an integer: a positive bound is raised to the next
			// integer (1.2 becomes 2) and a negative one is lowered (-1.2 becomes -2).
			n = n >= 0 ? Math.Ceiling(n) : Math.Floor(n);
			// When rounding pushed the bottom above the top, as with bounds 1.2 and 1.5, both end
			// up equal and that single integer is returned.
			if (n > index)
			{
				index = n;
			}
			else
			{
				// The top bound is truncated toward zero. Math.Min on the return line keeps the
				// drawn value from ever exceeding it. With bounds 1 and 3, floor(U·3 + 1) gives 1,
				// 2 or 3.
				index = index >= 0 ? Math.Floor(index) : Math.Ceiling(index);
			}

			// Flooring a uniform draw over span + 1 gives every integer in the range equal weight.
			return Math.Min(index, Math.Floor(RandomProvider.GetRandom().NextDouble() * (index - n + 1) + n));
		}
	}

	class RandFunction : NumberFunction
	{
		public RandFunction() : base(new[] { "RAND" }) { this.IsVolatile2 = true; }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args) { return RandomProvider.GetRandom().NextDouble(); }
	}


	class RandArrayFunction : GrapeCity.Documents.Excel.ValueFunction
	{
		public RandArrayFunction() : base(new[] { "RANDARRAY" })
		{
			this.FixedArguments = new OperandList(new[]
			{
				new Operand(ArgumentValueFlags.Number, 1, false, false), new Operand(ArgumentValueFlags.Number, 1, false, false), new Operand(ArgumentValueFlags.Number, 0, false, false), new Operand(ArgumentValueFlags.Number, 1, false, false),
				new Operand(ArgumentValueFlags.Logical)
			});
			this.IsRangeResult = true;
			this.IsVolatile2 = true;
		}

		/// <summary>
		/// Fills a rows × columns matrix with random numbers. Rows, columns, minimum and maximum
		/// default to 1, 1, 0 and 1.
		/// </summary>
		public override CalcReferenceBase EvaluateResult(EvalContext context, ArgumentReader args)
		{
			// The row and column counts are truncated to integers.
			int count = (int)args.GetNumberAt(context, 0);
			int num = (int)args.GetNumberAt(context, 1);
			double min = args.GetNumberAt(context, 2);
			double index = args.GetNumberAt(context, 3);
			bool wholeNumber = args.GetLogicalAt(context, 4);

			// Negative sizes give #VALUE, while a zero size is reported separately as #CALC.
			if (count < 0 || num < 0)
			{
				context.Error = CalcError.Value;
				return null;
			}

			if (count == 0 || num == 0)
			{
				context.Error = CalcError.Calc;
				return null;
			}

			// A maximum below the minimum gives #VALUE. Equal bounds are allowed and make every
			// cell equal to the minimum.
			if (index < min)
			{
				context.Error = CalcError.Value;
				return null;
			}

			var list = new CellMatrix(count, num, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
			for (int i = 0; i < count; ++i)
			{
				for (int j = 0; j < num; ++j)
				{
					// Each cell is a uniform draw from [min, max).
					double num1 = min + RandomProvider.GetRandom().NextDouble() * (index - min);
					if (wholeNumber)
					{
						// Draws a uniform integer between the bounds, both included.
						double low = Math.Ceiling(min);
						// With min 1.5 and max 4.2, low is 2 and the span is 4 - 2 + 1 = 3, so the
						// values drawn are 2, 3 or 4.
						num1 = Math.Floor(low + RandomProvider.GetRandom().NextDouble() * (Math.Floor(index) - low + 1));
					}

					var cell = default(CalcValue);
					cell.NumberValue = num1;
					list[i, j] = cell;
				}
			}

			// The filled matrix becomes the area of a new range tied to the evaluation context.
			var backingArray = new CalcRange(context.Context, true);
			backingArray.OnArea(list);
			return backingArray;
		}
	}

	class RomanFunction : TextFunction
	{
		public RomanFunction() : base(new[] { "ROMAN" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Value, null, false, false) });
		}

		/// <summary>
		/// Converts an integer from 0 to 3999 into Roman numerals. The form argument, from 0 to 4,
		/// controls how far subtractive pairs may be relaxed.
		/// </summary>
		public override string EvaluateText(EvalContext context, ArgumentReader args)
		{
			CalcError error = context.Error;
			// The number is converted with a checked integer conversion, and any failure it
			// reports ends the call with that error.
			double d0 = ArithmeticHelpers.ToInt32Checked(ref error, args.GetNumberAt(context, 0));
			if (error != CalcError.None)
			{
				context.Error = error;
				return string.Empty;
			}
			CalcReferenceBase formArg = args.EvaluateAt(context, 1);
			long form = 0;
			// When form is omitted it stays 0. TRUE maps to 0 and FALSE to 4. Any other value goes
			// through a checked conversion to a whole number.
			if (formArg != null)
			{
				var v = formArg.GetValue();
				if (v.Type == ValueKind2.Logical)
				{
					form = v.LogicalValue ? 0 : 4;
				}
				else
				{
					form = ArithmeticHelpers.ToInt64Checked(ref error, formArg.EvaluateNumber(context));
					context.Error = error;
					if (context.Error != CalcError.None) return string.Empty;
				}
			}

			// Out-of-range numbers or forms give #VALUE.
			if (d0 < 0 || d0 > 3999 || form < 0 || form > 4)
			{
				context.Error = CalcError.Value;
				return string.Empty;
			}

			var sb = new List<char>();

			int n = 7;

			// vals and chrs pair the values and symbols of the first seven entries of
			// RomanNumeralValues, in its enumeration order. The loop relies on that pairing by
			// index.
			int[] vals = ArithmeticHelpers.RomanNumeralValues.Values.Take(n).ToArray();
			char[] chrs = ArithmeticHelpers.RomanNumeralValues.Keys.Take(n).ToArray();

			// The loop visits even indices. At each one it may emit a subtractive pair, then a
			// single symbol from the index before, then another subtractive pair, and finally
			// repeats symbol i as long as its value still fits into d0.
			for (int i = 0; i < n; i += 2)
			{
				{
					// The subtractive pair is formed from the symbol two places back. j starts at
					// i and may slide right by up to form steps while the pair's difference still
					// fits. A higher form therefore lets a smaller symbol be subtracted.
					if ((2 <= i) && (vals[i - 2] - vals[i] <= d0))
					{
						int j, k, step;
						for (j = i, k = i - 2, step = 0;
							(step < form) && (j + 1 < n) && (vals[k] - vals[j + 1] <= d0);
							j++, step++)
						{
						}

						sb.Add(chrs[j]);
						sb.Add(chrs[k]);
						// Emitting the pair chrs[j] then chrs[k] consumes vals[k] - vals[j] from
						// d0.
						d0 = d0 + vals[j];
						d0 = d0 - vals[k];
					}
				}

				if ((1 <= i) && (vals[i - 1] <= d0))
				{
					sb.Add(chrs[i - 1]);
					d0 = d0 - vals[i - 1];
				}

				// This is the same pairing, using the odd index just before i as the larger
				// symbol.
				if ((1 <= i) && (vals[i - 1] - vals[i] <= d0))
				{
					int j, k, step;
					for (j = i, k = i - 1, step = 0;
						(step < form) && (j + 1 < n) && (vals[k] - vals[j + 1] <= d0);
						j++, step++)
					{
					}

					sb.Add(chrs[j]);
					sb.Add(chrs[k]);
					d0 = d0 + vals[j];
					d0 = d0 - vals[k];
				}

				// At i = 0 only this loop runs, because every earlier test needs i ≥ 1.
				while (vals[i] <= d0)
				{
					sb.Add(chrs[i]);
					d0 = d0 - vals[i];
				}
			}

			return new string(sb.ToArray());
		}
	}

	class RoundDownFunction : NumberFunction
	{
		public RoundDownFunction() : base(new[] { "ROUNDDOWN" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
		}

		/// <summary>
		/// Reads the number and the digit count, and leaves rounding and error reporting to
		/// DateFunctions.FloorToSignificance.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double d0 = args.GetNumberAt(context, 0);
			double d1 = args.GetNumberAt(context, 1);
			return DateFunctions.FloorToSignificance(d0, d1, context);
		}
	}

	class RoundFunction : NumberFunction
	{
		public RoundFunction() : base(new[] { "ROUND" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
		}

		/// <summary>
		/// Rounds to a number of decimal digits, with halves going away from zero. A negative digit
		/// count rounds to the left of the decimal point.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double d0 = args.GetNumberAt(context, 0);
			double d1 = args.GetNumberAt(context, 1);
			// A digit count above this limit gives 0 without any conversion.
			if (d1 > 2147483637) return 0;

			CalcError error = context.Error;
			int term = ArithmeticHelpers.ToInt32Checked(ref error, d1);
			if (error != CalcError.None)
			{
				context.Error = error;
				return 0;
			}

			// More than 15 digits cannot change a double's significant digits, so the value is
			// returned unrounded.
			if (term > 15) return d0;

			// Trimming to 15 significant digits first keeps binary noise from deciding a tie.
			d0 = NumericExtensions.RoundTo15Digits(d0);
			// The digit count is non-negative here, and at most 15, so it falls within the range
			// that Math.Round accepts in RoundDigits.
			if (d1 >= 0) return RoundDigits(d0, term);

			//else
			double b0 = NumericExtensions.PowerOfTen(Math.Abs(term));
			// For ROUND(1250,-2), 1250/100 = 12.5 rounds to 13, giving 1300.
			d0 /= b0;
			d0 = Math.Round(d0, 0, MidpointRounding.AwayFromZero);
			d0 *= b0;
			return d0;
		}

		/// <summary>
		/// Prefers decimal-text rounding and falls back to Math.Round only when the shifted
		/// exponent is out of range.
		/// </summary>
		internal static double RoundDigits(double n, int num)
		{
			double result = 0d;
			if (TryRoundByString(n, num, ref result))
			{
				return result;
			}

			return Math.Round(n, num, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Rounds by moving the decimal point in the number's text: num is added to the exponent,
		/// the value is rounded to an integer, and the point is moved back.
		/// </summary>
		private static bool TryRoundByString(double n, int num, ref double result)
		{
			// NaN and infinities are returned unchanged and count as handled.
			if (double.IsNaN(n) || double.IsInfinity(n))
			{
				result = n;
				return true;
			}

			// The sign is removed so that rounding away from zero acts on the magnitude, and it is
			// restored afterwards.
			bool negative = n < 0;
			n = negative ? -n : n;

			if (num == 0)
			{
				n = Math.Round(n, MidpointRounding.AwayFromZero);
				result = negative ? -n : n;
				return true;
			}

			// Invariant-culture text keeps '.' and 'E' independent of the current culture. A value
			// written without an exponent splits into a single part.
			var array = n.ToString(CultureInfo.InvariantCulture).Split('E');
			// For 2.675 with num 2, the text has no exponent, so value is 2 and "2.675E2" parses
			// to exactly 267.5. That rounds to 268, and "268E-2" gives 2.68.
			var value = array.Length >= 2 ? Convert.ToInt32(array[1], CultureInfo.InvariantCulture) + num : num;

			// 丸めの都合上（正しく近い桁数で Math.Round をするため） double.MaxValue は取れない為、 292 で範囲外判定をしています
			if (value > 292 || value < -292)
			{
				return false;
			}

			// Parsing the shifted decimal text avoids multiplying by a power of ten, so the tie
			// seen in the text is the one that gets rounded.
			n = Math.Round(Convert.ToDouble(array[0] + "E" + Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), MidpointRounding.AwayFromZero);
			n = negative ? -n : n;
			// The rounded integer may print with its own exponent, as in 1.5E-05 with num 5, which
			// becomes 2 and then 2E-5. That exponent is reduced by num to undo the shift.
			array = n.ToString(CultureInfo.InvariantCulture).Split('E');
			result = Convert.ToDouble(array[0] + "E" + Convert.ToString(array.Length >= 2 ? Convert.ToInt32(array[1], CultureInfo.InvariantCulture) - num : -num, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
			return true;
		}
	}

	class RoundUpFunction : NumberFunction
	{
		public RoundUpFunction() : base(new[] { "ROUNDUP" })
		{
			this.FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
		}

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double d0 = args.GetNumberAt(context, 0);
			double d1 = args.GetNumberAt(context, 1);
			// Reads the number and the digit count, and leaves rounding and error reporting to
			// DateFunctions.CeilingToSignificance.
			return DateFunctions.CeilingToSignificance(d0, d1, context);
		}
	}

	class SeriesSumFunction : NumberFunction
	{
		public SeriesSumFunction() : base(new[] { "SERIESSUM" })
		{
			this.FixedArguments = new OperandList(new[]
			{
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Number),
				new Operand(ArgumentValueFlags.Value)
			});
		}

		/// <summary>
		/// Sums coefficient i × x^(n + i·m). For x = 2, n = 1, m = 2 and coefficients 1 and 3, this
		/// gives 1·2 + 3·8 = 26.
		/// </summary>
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double x = ArithmeticHelpers.GetSingleValue(context, args, 0);
			double n = ArithmeticHelpers.GetSingleValue(context, args, 1);
			double m = ArithmeticHelpers.GetSingleValue(context, args, 2);
			if (context.Error != CalcError.None) return 0;

			// With x = 0 the sum is taken as 0 without reading the coefficients, and a
			// non-positive n additionally sets #NUM.
			if (x == 0)
			{
				if (n <= 0)
				{
					context.Error = CalcError.Num;
				}
				return 0;
			}

			CalcReferenceBase coefficients = args.EvaluateAt(context, 3);
			if (coefficients == null) throw new ArgumentException("coefficients");

			// A reference spanning several areas gives #VALUE.
			if (coefficients.RefKind == ReferenceKind2.Reference && coefficients.AreaCount > 1)
			{
				context.Error = CalcError.Value;
				return 0;
			}

			double sum = 0;

			if (coefficients.HasSingleArea)
			{
				coefficients.Reset();
				int i = 0;
				while (coefficients.IsNumericValue())
				{
					// Empty cells are skipped without advancing i, so the next coefficient takes
					// the exponent the empty cell would have used.
					if (coefficients.ValueType != ValueKind2.Empty)
					{
						CalcError error = context.Error;
						if (!NumericExtensions.TryGetDouble(ref error, coefficients, out var r))
						{
							if (error == CalcError.None) error = CalcError.Value;
							context.Error = error;
							return 0;
						}

						sum = sum + r * Math.Pow(x, n + i * m);
						i++;
					}
				}
			}
			else
			{
				// A single empty coefficient makes the sum 0.
				if (coefficients.ValueType == ValueKind2.Empty)
				{
					return 0;
				}
				else
				{
					CalcError error = context.Error;
					if (!NumericExtensions.TryGetDouble(ref error, coefficients, out var r))
					{
						if (error == CalcError.None) error = CalcError.Value;
						context.Error = error;
						return 0;
					}

					sum = sum + r * Math.Pow(x, n);
				}
			}

			// Overflow, or a negative x raised to a fractional exponent, leaves NaN or infinity.
			// This is reported as #NUM unless an error was already set.
			if (double.IsNaN(sum) || double.IsInfinity(sum))
			{
				if (context.Error == CalcError.None) context.Error = CalcError.Num;
				return 0;
			}
			else
			{
				return sum;
			}
		}
	}

	class SignFunction : NumberFunction
	{
		public SignFunction() : base(new[] { "SIGN" }) { this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); }
		protected override double EvaluateNumber(EvalContext context, ArgumentReader args) { return Math.Sign(args.GetNumberAt(context, 0)); }
	}

	class SinFunction : NumberFunction
	{
		public SinFunction() : base(new[] { "SIN" }) { this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double m = args.GetNumberAt(context, 0);
			// Inputs at or above this magnitude give #NUM instead of a sine.
			if (Math.Abs(m) < 1.34217728e+08)
			{
				m = Math.Sin(m);
				// Sines whose magnitude falls below this threshold are returned as 0.
				if (Math.Abs(m) >= 2.2250738585072014e-308)
				{
					return m;
				}
				else
				{
					return 0;
				}
			}

			if (context.Error == CalcError.None) context.Error = CalcError.Num;
			return 0;
		}
	}

	class SinhFunction : NumberFunction
	{
		public SinhFunction() : base(new[] { "SINH" }) { this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double m = Math.Sinh(args.GetNumberAt(context, 0));
			// An overflowing result gives #NUM, keeping any error that was already set.
			if (double.IsNaN(m) || double.IsInfinity(m))
			{
				if (context.Error == CalcError.None) context.Error = CalcError.Num;
				return 0;
			}
			return m;
		}
	}

	class SqrtFunction : NumberFunction
	{
		public SqrtFunction() : base(new[] { "SQRT" }) { this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			double m = args.GetNumberAt(context, 0);
			// Negative inputs have no real root and give #NUM.
			if (m < 0)
			{
				context.Error = CalcError.Num;
				return 0;
			}

			return Math.Sqrt(m);
		}
	}


	class SqrtPiFunction : NumberFunction
	{
		public SqrtPiFunction() : base(new[] { "SQRTPI" }) { this.FixedArguments = new OperandList(ArgumentValueFlags.Number, 1); }

		protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
		{
			// Returns sqrt(n·π), so 1 gives about 1.772. Conversion errors are checked before the
			// sign test.
			double n = ArithmeticHelpers.GetSingleValue(context, args, 0);
			if (context.Error != CalcError.None) return 0;
			if (n < 0)
			{
				context.Error = CalcError.Num;
				return 0;
			}

			return Math.Sqrt(n * Math.PI);
		}
	}
}
