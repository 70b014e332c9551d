/*
 * Represents either an operator, when Operator is non-zero, or a named function call, and writes
 * it back as formula text. The operator constructor derives a value kind from the operator, while
 * the name constructor strips prefixes from the name and upper-cases it. Write chooses between the
 * operator form, special display forms, and a call form whose name gets prefixes by output format
 * before TokenWriter writes the arguments and argument groups. IsArrayResult decides from the
 * qualifier, the LAMBDA or LET body, and the array mode whether the call yields an array.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class FunctionToken : FormulaToken2
    {
        private BinaryOperatorKind operatorKind;
        private int sheetIndex;
        private string functionName;

        public BinaryOperatorKind Operator
        {
            get => operatorKind;
            set => operatorKind = value;
        }

        public int SheetIndex
        {
            get => sheetIndex;
            set => sheetIndex = value;
        }

        /// <summary>
        /// The function name is the name of the formula without the "_xlfn." prefix and all upper cased. XLOOKUP instead of _xlfn.XLOOKUP
        /// </summary>
        public string FunctionName
        {
            get => functionName;
            private set => functionName = value;
        }

        public ArrayKind ArrayMode;
        private ArrayFormulaFlags subtype;
        private bool isSpilled;
        private AxisKind condition;
        private FunctionCallInfo qualifier;
        private int argumentCount;

        public ArrayFormulaFlags Subtype
        {
            get => subtype;
            set => subtype = value;
        }

        public bool IsSpilled
        {
            get => isSpilled;
            set => isSpilled = value;
        }

        public AxisKind Condition
        {
            get => condition;
            set => condition = value;
        }

        public FunctionCallInfo Qualifier
        {
            get => qualifier;
            set => qualifier = value;
        }

        public int ArgumentCount
        {
            get => argumentCount;
            private set => argumentCount = value;
        }

        public bool IsOperator => Operator != 0;

        public override bool IsArrayResult(bool includeReferences, bool includeCollapsed)
        {
            if (!includeCollapsed && IsCollapsed)
            {
                return false;
            }

            // A token without a Qualifier reports an array result regardless of its value kind.
            if (Qualifier == null)
            {
                return true;
            }

            // LAMBDA and LET take their result from the last argument, the body expression, by
            // recursing into it. This indexing needs at least one argument.
            if (FormulaUtil.IsLambdaFunction(FunctionName))
            {
                return Arguments[Arguments.Count - 1].IsArrayResult(includeReferences, includeCollapsed);
            }

            if (FormulaUtil.IsLetFunction(FunctionName))
            {
                return Arguments[Arguments.Count - 1].IsArrayResult(includeReferences, includeCollapsed);
            }

            // Single array mode falls back to the base rule on ValueType. Other modes count basic
            // value kinds, or a non-zero Subtype under StrongArray.
            if (ArrayMode == ArrayKind.Single)
            {
                return base.IsArrayResult(includeReferences, includeCollapsed);
            }

            return ValueKindExtensions.IsBasicValueKind(ValueType) || (Subtype != 0 && ArrayMode == ArrayKind.StrongArray);
        }

        /// <summary>
        /// Defaults the span to one character: for example, start 7 gives end 8.
        /// </summary>
        public FunctionToken(BinaryOperatorKind operatorKind, int startIndex)
            : this(operatorKind, startIndex, startIndex + 1)
        {
        }

        public FunctionToken(BinaryOperatorKind operatorKind, int startIndex, int endIndex) : base(startIndex, endIndex)
        {
            Operator = operatorKind;

            // Arithmetic operators give Number, & gives Text, reference and intersection operators
            // give Value, and comparisons give Logical. An operator kind not listed keeps the
            // default value kind.
            switch (Operator)
            {
                case BinaryOperatorKind.Add:
                case BinaryOperatorKind.Sub:
                case BinaryOperatorKind.Mul:
                case BinaryOperatorKind.Div:
                case BinaryOperatorKind.Exp:
                case BinaryOperatorKind.Per:
                    ValueType = ValueKindFlags.Number;
                    break;

                case BinaryOperatorKind.Concat:
                    ValueType = ValueKindFlags.Text;
                    break;

                case BinaryOperatorKind.Union:
                case BinaryOperatorKind.Intersect:
                case BinaryOperatorKind.Range:
                case BinaryOperatorKind.DynamicRange:
                case BinaryOperatorKind.Single:
                    ValueType = ValueKindFlags.Value;
                    break;

                case BinaryOperatorKind.EqualTo:
                case BinaryOperatorKind.GreaterThan:
                case BinaryOperatorKind.GreaterThanOrEqualTo:
                case BinaryOperatorKind.LessThan:
                case BinaryOperatorKind.LessThanOrEqualTo:
                case BinaryOperatorKind.NotEqualTo:
                    ValueType = ValueKindFlags.Logical;
                    break;
            }
        }

        /// <summary>
        /// Operator tokens cloned through CreateInstance come through this constructor with a null
        /// name, so the name handling is skipped and Operator is set afterwards.
        /// </summary>
        public FunctionToken(int startIndex, int endIndex, int argumentCount, string functionName) : base(startIndex, endIndex)
        {
            if (functionName != null)
            {
                // Remove function prefixes if present
                if (functionName.StartsWith("_xlfn.", StringComparison.Ordinal))
                {
                    functionName = functionName.Substring("_xlfn.".Length);
                }

                if (functionName.StartsWith("_xlws.", StringComparison.Ordinal))
                {
                    functionName = functionName.Substring("_xlws.".Length);
                }

                if (functionName.StartsWith("_xlpm.", StringComparison.Ordinal))
                {
                    functionName = functionName.Substring("_xlpm.".Length);
                }

                FunctionName = functionName.ToUpperInvariant();
            }

            ArgumentCount = argumentCount;
        }

        /// <inheritdoc />
        public override FormulaToken2 CreateInstance()
        {
            // The constructor does not set ValueType or the flags here; CloneTree copies them
            // after this returns. Operator is assigned by the initializer, so the operator
            // value-kind mapping does not run.
            var result = new FunctionToken(StartIndex, EndIndex, ArgumentCount, FunctionName)
            {
                Operator = Operator,
                SheetIndex = SheetIndex,
                Condition = Condition,
                ArrayMode = ArrayMode,
                Subtype = Subtype,
                IsSpilled = IsSpilled,
                Qualifier = Qualifier
            };

            return result;
        }

        /// <summary>
        /// Writes the token as formula text into the specified builder
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="context"></param>
        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            if (Operator != 0)
            {
                // Operators are written with no added parentheses or spaces: the first argument,
                // then the symbol, then a second argument if there is one. A one-argument percent
                // therefore comes out as 5%.
                WriteArgument(builder, context, Arguments[0]);

                WriteOperator(builder, Operator);

                if (Arguments.Count > 1)
                {
                    WriteArgument(builder, context, Arguments[1]);
                }
                return;
            }

            // In format 0, ANCHORARRAY and SINGLE are shown in their operator forms, A1# and @A1,
            // instead of as calls, and only the first argument is written.
            if (FunctionName == "ANCHORARRAY" && context.Format == 0)
            {
                Arguments[0].Write(builder, context);
                builder.AppendString("#");
                return;
            }

            if (FunctionName == "SINGLE" && context.Format == 0)
            {
                builder.AppendString("@");
                Arguments[0].Write(builder, context);
                return;
            }

            // A positive SheetIndex puts a bracketed index before the name, for example
            // [2]!MYFUNC.
            if (SheetIndex > 0)
            {
                builder.AppendString("[" + SheetIndex + "]!");
            }

            string text = FunctionName;
            if (context.Format == FormulaFormat.File)
            {
                // FILTER and SORT get _xlws. first, so the future-name lookup below is done on the
                // prefixed text. A match there then gives _xlfn._xlws.FILTER.
                if (FunctionName == "FILTER" || FunctionName == "SORT")
                {
                    text = "_xlws." + text;
                }

                if (FormulaParser.FutureFunctionNames.Contains(text))
                {
                    text = "_xlfn." + text;
                }
            }

            // The constructor already removed one leading _xlpm. from FunctionName, so this guard
            // only skips a name that still begins with it.
            if (context.Format != 0 && NeedsPrefix && !FunctionName.StartsWith("_xlpm."))
            {
                text = "_xlpm." + text;
            }

            // The comparison ignores case, so _XLUDF.MyFunc also loses its prefix when the cell is
            // calculated.
            if (context.IsCalculated && text.StartsWith("_xludf.", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring("_xludf.".Length);
            }

            builder.AppendString(text);

            // IMAGE is capped at five written arguments in file format; with six arguments, only
            // the first five are written.
            int paramCount = Arguments.Count;
            if (FunctionName == "IMAGE" && context.Format == FormulaFormat.File)
                paramCount = Math.Min(5, paramCount);
            TokenWriter.WriteArguments(this, builder, context, paramCount);

            TokenWriter.WriteArgumentGroups(this, builder, context);
        }

        /// <summary>
        /// Follows the same rules as TokenWriter's private WriteArgument and is used here for
        /// operator operands.
        /// </summary>
        private void WriteArgument(FragmentBuilder sb, FormulaCell context, FormulaToken2 parm)
        {
            if (parm == null || parm.IsOmitted)
                return;

            // An implicit operand in a volatile context at format 0 gets an @. Operator operands
            // are wrapped in parentheses so the @ covers the whole expression, giving @(A1:B2+1)
            // rather than @A1:B2+1.
            if (parm.IsImplicit && context.IsVolatile && context.Format == 0)
            {
                sb.AppendString("@");

                if (parm is FunctionToken && (parm as FunctionToken).IsOperator)
                {
                    sb.AppendString("(");
                    parm.Write(sb, context);
                    sb.AppendString(")");
                }
                else
                {
                    parm.Write(sb, context);
                }
            }
            else
            {
                parm.Write(sb, context);
            }
        }

        /// <summary>
        /// Maps each operator kind to its symbol: Union is a comma and Intersect a single space. An
        /// unlisted kind writes nothing.
        /// </summary>
        public static void WriteOperator(FragmentBuilder sb, BinaryOperatorKind operatorType)
        {
            switch (operatorType)
            {
                case BinaryOperatorKind.Add:
                    sb.AppendString("+");
                    break;

                case BinaryOperatorKind.Sub:
                    sb.AppendString("-");
                    break;

                case BinaryOperatorKind.Mul:
                    sb.AppendString("*");
                    break;

                case BinaryOperatorKind.Div:
                    sb.AppendString("/");
                    break;

                case BinaryOperatorKind.Exp:
                    sb.AppendString("^");
                    break;

                case BinaryOperatorKind.Per:
                    sb.AppendString("%");
                    break;

                case BinaryOperatorKind.Concat:
                    sb.AppendString("&");
                    break;

                case BinaryOperatorKind.Range:
                    sb.AppendString(":");
                    break;

                case BinaryOperatorKind.Union:
                    sb.AppendString(",");
                    break;

                case BinaryOperatorKind.Intersect:
                    sb.AppendString(" ");
                    break;

                case BinaryOperatorKind.DynamicRange:
                    sb.AppendString("#");
                    break;

                case BinaryOperatorKind.Single:
                    sb.AppendString("@");
                    break;

                case BinaryOperatorKind.EqualTo:
                    sb.AppendString("=");
                    break;

                case BinaryOperatorKind.NotEqualTo:
                    sb.AppendString("<>");
                    break;

                case BinaryOperatorKind.LessThan:
                    sb.AppendString("<");
                    break;

                case BinaryOperatorKind.LessThanOrEqualTo:
                    sb.AppendString("<=");
                    break;

                case BinaryOperatorKind.GreaterThan:
                    sb.AppendString(">");
                    break;

                case BinaryOperatorKind.GreaterThanOrEqualTo:
                    sb.AppendString(">=");
                    break;
            }
        }
    }
}
