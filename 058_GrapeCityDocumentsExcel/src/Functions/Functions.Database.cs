/*
 * Implements seven database aggregate worksheet functions: DMIN, DPRODUCT, DSTDEV, DSTDEVP, DSUM,
 * DVAR and DVARP. Each reads a database range, a field given as text or number, and a criteria
 * range, and rejects any other field type with #VALUE!. It then walks the matching rows with
 * DatabaseIterator. Numeric cells feed the aggregate and other non-error cells are skipped. The
 * first error cell stops evaluation, and its error becomes the result error. The variance and
 * deviation functions share a single-pass running sum and sum of squares; they differ only in
 * divisor, minimum count and whether a square root is taken.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// DMIN: the smallest numeric field value among matching rows; #VALUE! when no matching row
    /// supplies a number.
    /// </summary>
    internal class DMinFunction : NumberFunction
    {
        /// <inheritdoc />
        public DMinFunction() : base(new[] { "DMIN" })
        {
            // Operands are database, field and criteria, in that order; the field is read as a
            // single scalar.
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value) });
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);

            // A null database or criteria range is thrown as ArgumentNullException rather than set
            // as a cell error.
            if (database == null || criteria == null)
                throw new System.ArgumentNullException("arguments");
            // Logical, empty and error fields give #VALUE! before any row is read.
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            bool found = false;
            double min = double.MaxValue;

            // The field converts to the iterator's nullable parameter with a value, so the
            // iterator always resolves it by text or by number.
            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue value = iterator.Current;
                if (value.RawType == ValueKind2.Number)
                {
                    // The found flag makes the first number the minimum regardless of the
                    // double.MaxValue seed; for example 7, 3 and 9 give 3.
                    if (!found || value.NumberValue < min)
                        min = value.NumberValue;
                    found = true;
                }
                else if (value.RawType == ValueKind2.Error)
                {
                    // An error cell in the field column short-circuits: that cell's own error
                    // becomes the result and the values gathered so far are discarded.
                    context.Error = value.ErrorValue;
                    return 0;
                }
            }

            // With no matching numeric cell the result is #VALUE!, not the MaxValue seed.
            if (!found)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            return min;
        }
    }

    /// <summary>
    /// DPRODUCT: the product of the numeric field values in matching rows.
    /// </summary>
    internal class DProductFunction : NumberFunction
    {
        /// <inheritdoc />
        public DProductFunction() : base(new[] { "DPRODUCT" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value) });
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);

            if (database == null || criteria == null)
                throw new System.ArgumentNullException("arguments");
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            // The product starts at 1, so when no row matches the result is 1 with no error.
            double product = 1;

            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue value = iterator.Current;
                if (value.RawType == ValueKind2.Number)
                {
                    // For example, matches of 2, 3 and 4 give 24.
                    product *= value.NumberValue;
                }
                else if (value.RawType == ValueKind2.Error)
                {
                    context.Error = value.ErrorValue;
                    return 0;
                }
            }

            return product;
        }
    }

    /// <summary>
    /// DSTDEV: the sample standard deviation of the numeric field values in matching rows.
    /// </summary>
    internal class DStDevFunction : NumberFunction
    {
        /// <inheritdoc />
        public DStDevFunction() : base(new[] { "DSTDEV" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value) });
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);

            if (database == null || criteria == null)
                throw new System.ArgumentNullException("arguments");
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            // Running totals let a single pass give the variance as (n·Σx² − (Σx)²) / (n(n−1)).
            double sum = 0, sumSquares = 0, count = 0;

            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue value = iterator.Current;
                if (value.RawType == ValueKind2.Number)
                {
                    // Text, logical and empty cells fall through both branches and are ignored
                    // without being counted.
                    sum += value.NumberValue;
                    sumSquares += value.NumberValue * value.NumberValue;
                    count++;
                }
                else if (value.RawType == ValueKind2.Error)
                {
                    context.Error = value.ErrorValue;
                    return 0;
                }
            }

            // The sample divisor n−1 needs at least two numbers; with 0 or 1 the result is
            // #DIV/0!.
            if (count <= 1)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            // Worked example: values 2 and 4 give n=2, Σx=6 and Σx²=20, so (40−36)/(2·1)=2 and the
            // result is √2 ≈ 1.414. Max clamps a slightly negative difference that floating
            // rounding can leave for equal values, so Sqrt is not handed a negative number.
            return System.Math.Sqrt(System.Math.Max(0, (count * sumSquares - sum * sum) / (count * (count - 1))));
        }
    }

    /// <summary>
    /// DSTDEVP: the population standard deviation of the numeric field values in matching rows.
    /// </summary>
    internal class DStDevPFunction : NumberFunction
    {
        /// <inheritdoc />
        public DStDevPFunction() : base(new[] { "DSTDEVP" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value) });
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);

            if (database == null || criteria == null)
                throw new System.ArgumentNullException("arguments");
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            double sum = 0,
                sumSquares = 0,
                count = 0;

            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue value = iterator.Current;
                if (value.RawType == ValueKind2.Number)
                {
                    sum += value.NumberValue;
                    sumSquares += value.NumberValue * value.NumberValue;
                    count++;
                }
                else if (value.RawType == ValueKind2.Error)
                {
                    context.Error = value.ErrorValue;
                    return 0;
                }
            }

            // The population form divides by n, so one number is enough; only a count of zero
            // gives #DIV/0!.
            if (count <= 0)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            // Values 2 and 4 give (2·20−36)/(2·2)=1, so the result is 1.
            return System.Math.Sqrt(System.Math.Max(0, (count * sumSquares - sum * sum) / (count * count)));
        }
    }

    /// <summary>
    /// DSUM: the sum of the numeric field values in matching rows; 0 when nothing matches.
    /// </summary>
    internal class DSumFunction : NumberFunction
    {
        /// <inheritdoc />
        public DSumFunction() : base(new[] { "DSUM" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value) });
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);

            if (database == null || criteria == null)
                throw new System.ArgumentNullException("arguments");
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            double sum = 0;

            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue value = iterator.Current;
                if (value.RawType == ValueKind2.Number)
                {
                    sum += value.NumberValue;
                }
                else if (value.RawType == ValueKind2.Error)
                {
                    context.Error = value.ErrorValue;
                    return 0;
                }
            }

            return sum;
        }
    }

    /// <summary>
    /// DVAR: the sample variance, the same computation as DSTDEV without the square root.
    /// </summary>
    internal class DVarFunction : NumberFunction
    {
        ///<inheritdoc />
        public DVarFunction() : base(new[] { "DVAR" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value) });
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);

            if (database == null || criteria == null)
                throw new System.ArgumentNullException("arguments");
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            double sum = 0,
                sumSquares = 0,
                count = 0;

            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue value = iterator.Current;
                if (value.RawType == ValueKind2.Number)
                {
                    sum += value.NumberValue;
                    sumSquares += value.NumberValue * value.NumberValue;
                    count++;
                }
                else if (value.RawType == ValueKind2.Error)
                {
                    context.Error = value.ErrorValue;
                    return 0;
                }
            }

            if (count <= 1)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            // Values 2 and 4 give 2.
            return System.Math.Max(0, (count * sumSquares - sum * sum) / (count * (count - 1)));
        }
    }

    /// <summary>
    /// DVARP: the population variance, the DSTDEVP computation without the square root.
    /// </summary>
    internal class DVarPFunction : NumberFunction
    {
        /// <inheritdoc/>
        public DVarPFunction() : base(new[] { "DVARP" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Value) });
        }

        /// <inheritdoc/>
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase database = args.EvaluateAt(context, 0);
            CalcValue field = args.GetScalarAt(context, 1);
            CalcReferenceBase criteria = args.EvaluateAt(context, 2);

            if (database == null || criteria == null)
                throw new System.ArgumentNullException("arguments");
            if (field.RawType != ValueKind2.Text && field.RawType != ValueKind2.Number)
            {
                context.Error = CalcError.Value;
                return 0;
            }

            double sum = 0,
                sumSquares = 0,
                count = 0;

            DatabaseIterator iterator = new DatabaseIterator(database, field, criteria);
            while (iterator.MoveNext())
            {
                CalcValue value = iterator.Current;
                if (value.RawType == ValueKind2.Number)
                {
                    sum += value.NumberValue;
                    sumSquares += value.NumberValue * value.NumberValue;
                    count++;
                }
                else if (value.RawType == ValueKind2.Error)
                {
                    context.Error = value.ErrorValue;
                    return 0;
                }
            }

            if (count <= 0)
            {
                context.Error = CalcError.Div0;
                return 0;
            }

            // Values 2 and 4 give 1; a single value gives 0.
            return System.Math.Max(0, (count * sumSquares - sum * sum) / (count * count));
        }
    }
}
