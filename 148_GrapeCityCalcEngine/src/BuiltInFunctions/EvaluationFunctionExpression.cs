/*
 * Evaluates four spreadsheet functions: building a cell address string from row and column
 * numbers, a logical AND over arguments, converting a Roman numeral to a number, and counting the
 * areas of a reference. Each class reports failures by setting context.Error rather than throwing.
 * The address builder reads arguments that are already evaluated, by index, from the context. The
 * AND and area classes evaluate their own argument expressions into the one shared result Value,
 * in either normal or rebuild mode, and then inspect its type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.CalcEngine.Forecast;

#nullable disable
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Builds address text from these arguments, read in order from consecutive context slots
    /// starting at startIndex: row, column, then an optional reference style number, an optional
    /// A1-or-R1C1 flag and an optional sheet name.
    /// </summary>
    sealed class AddressFunctionExpression : MultiArgumentsFunctionExpression
    {
        public AddressFunctionExpression(Function function, Expression[] args)
          : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(
          EvaluationContext context,
          int startIndex,
          ref CellValue result,
          bool rebuild)
        {
            // Clears any leftover error so that the later check of context.Error reflects only the
            // argument conversions made in this call.
            context._calcError = CalcError.None;
            Value value = context.GetValue(startIndex);
            int row = context.CastToInt(value.GetNumber(context, true));
            value = context.GetValue(startIndex + 1);
            int column = context.CastToInt(value.GetNumber(context, true));
            // Zero passes this check. In A1 mode it later becomes -1 and fails, while in R1C1 mode
            // a relative coordinate of zero is allowed.
            if (row < 0 || column < 0)
            {
                context.Error = CalcError.Value;
            }
            else
            {
                double number = 1.0;
                bool numerateByA1Reference = true;
                string text = null;
                int exprCount = this.ExpressionCount;
                if (exprCount > 2)
                {
                    value = context.GetValue(startIndex + 2);
                    // An empty third argument counts as 1, the same as leaving it out.
                    number = value._valueType != ValueType.Empty ? value.GetNumber(context, true) : 1.0;
                    if (exprCount > 3)
                    {
                        value = context.GetValue(startIndex + 3);
                        // An empty fourth argument selects A1 style, so only an explicit
                        // false-like value switches the output to R1C1.
                        numerateByA1Reference = value._valueType == ValueType.Empty || value.GetLogical(context, true);
                        if (exprCount == 5)
                        {
                            value = context.GetValue(startIndex + 4);
                            // When the sheet argument is a binary operator expression, its text is
                            // not read, so text stays null and no sheet prefix is written. Either
                            // way, value keeps the fifth argument for the logical check below.
                            if (!(this._arguments[4] is BinaryOperatorExpression))
                                text = value.GetText(context, true);
                        }
                    }
                }
                if (context.Error == CalcError.None)
                {
                    // Numbers strictly between 0 and 5 are accepted. Subtracting 1 and casting to
                    // byte truncates, so 1 through 1.99 give relation 0 and, for example, 2.7
                    // gives relation 1.
                    if (number > 0.0 && number < 5.0)
                    {
                        CellRelation cellRelation = (CellRelation)(byte)(number - 1.0);
                        // Row and column arrive 1-based, and A1 output needs 0-based coordinates
                        // whatever the relation.
                        if (numerateByA1Reference)
                        {
                            --row;
                            --column;
                        }
                        else
                        {
                            // In R1C1 style only the parts that the relation makes absolute are
                            // shifted to 0-based. Relative parts stay as offsets, so a relative
                            // row of 0 stays 0.
                            switch (cellRelation)
                            {
                                case CellRelation.Absolute:
                                    --row;
                                    --column;
                                    break;
                                case CellRelation.ColumnRelative:
                                    --row;
                                    break;
                                case CellRelation.RowRelative:
                                    --column;
                                    break;
                            }
                        }
                        // Each coordinate that was decremented must still be at least 0. For
                        // example, row 1 becomes 0 and passes, while row 0 becomes -1 and gives
                        // #VALUE.
                        switch (cellRelation)
                        {
                            case CellRelation.Absolute:
                                if (row < 0 || column < 0)
                                {
                                    context.Error = CalcError.Value;
                                    return;
                                }
                                break;
                            case CellRelation.ColumnRelative:
                                if (row < 0 || numerateByA1Reference && column < 0)
                                {
                                    context.Error = CalcError.Value;
                                    return;
                                }
                                break;
                            case CellRelation.RowRelative:
                                if (column < 0 || numerateByA1Reference && row < 0)
                                {
                                    context.Error = CalcError.Value;
                                    return;
                                }
                                break;
                        }
                        // The builder is shared through the context, so it is emptied after use
                        // below. The early returns above happen before it is written to.
                        StringBuilder stringBuilder = context._stringBuilder;
                        // When the sheet argument is a logical value, the sheet name is always
                        // quoted; otherwise AppendExternalName quotes it only when needed.
                        if (exprCount == 5 && text != null && value._valueType == ValueType.Logical)
                        {
                            stringBuilder.Append("'");
                            stringBuilder.Append(text.Replace("'", "''"));
                            stringBuilder.Append("'");
                            stringBuilder.Append("!");
                        }
                        else
                            AppendExternalName(stringBuilder, text);
                        // The shifted coordinates and the relation are turned into text by the
                        // engine's A1 or R1C1 unparser, after the sheet prefix.
                        CellReference cellReference = new CellReference(row, column, cellRelation);
                        if (numerateByA1Reference)
                            FormulaEngine.UnparseA1Reference(ref cellReference, stringBuilder);
                        else
                            FormulaEngine.UnparseR1C1Reference(ref cellReference, stringBuilder);
                        result.SetValue(context, stringBuilder.ToString());
                        // Resetting the length leaves the shared builder empty for the next user.
                        stringBuilder.Length = 0;
                    }
                    else
                        context.Error = CalcError.Value;
                }
            }
        }

        /// <summary>
        /// Writes the sheet name followed by "!", quoting the name when it is not a plain
        /// identifier. A null or empty name writes nothing, not even the "!".
        /// </summary>
        private void AppendExternalName(StringBuilder sb, string name)
        {
            if (name == null)
                return;
            int length = name.Length;
            if (0 >= length)
                return;
            // A leading "[" is removed together with the first "]" only when that "]" is at index
            // 2 or later, and only for the quoting test; the text that gets appended is the
            // original name. For "[Book1]Sheet1" the test sees "Book1Sheet1", so the output is
            // "[Book1]Sheet1!".
            int closeIndex = CoreRT.IndexOf(name, ']', 0, length);
            string bareName = name;
            if (name[0] == '[' && closeIndex > 1)
            {
                bareName = bareName.Remove(0, 1);
                bareName = bareName.Remove(closeIndex - 1, 1);
                length -= 2;
            }
            // Quotes are needed in three cases: the first character is not a letter or underscore,
            // any later character is not a letter, digit or underscore, or the whole name parses
            // as a bool such as "TRUE", which would otherwise read as a logical value.
            bool needsQuotes = !char.IsLetter(bareName[0]) && bareName[0] != '_' || bareName[0] == '\'';
            if (!needsQuotes)
            {
                for (int index = 1; index < length; ++index)
                {
                    if (!char.IsLetterOrDigit(bareName[index]) && bareName[index] != '_' || bareName[index] == '\'')
                    {
                        needsQuotes = true;
                        break;
                    }
                }
                bool parsed;
                if (bool.TryParse(name, out parsed))
                    needsQuotes = true;
            }
            if (needsQuotes)
            {
                int nameLength = name.Length;
                sb.Append("'");
                // Inside the quotes each apostrophe is doubled, so "It's" becomes "'It''s'!".
                for (int index = 0; index < nameLength; ++index)
                {
                    if (name[index] == '\'')
                    {
                        sb.Append('\'');
                        sb.Append('\'');
                    }
                    else
                        sb.Append(name[index]);
                }
                sb.Append("'");
            }
            else
                sb.Append(name);
            sb.Append("!");
        }

    }

    /// <summary>
    /// Evaluates every argument in order and combines their logical values. The result is TRUE only
    /// when each value that contributes is true.
    /// </summary>
    class AndFunctionExpression : MultiArgumentsFunctionExpression
    {
        public AndFunctionExpression(Function function, Expression[] args)
          : base(function, args)
        {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// Stops at the first error, whether it comes from evaluation or from an error value.
        /// Otherwise the loop keeps going after a false value, so an error in a later argument
        /// still takes precedence. For example, AND(TRUE, 1, FALSE) gives FALSE.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            bool allTrue = true;
            bool hasLogical = false;
            for (int index = 0; index < this._arguments.Length; ++index)
            {
                if (rebuild)
                    this._arguments[index].EvaluateRebuild(context, result);
                else
                    this._arguments[index].EvaluateCore(context, result, true);
                if (context.Error != CalcError.None)
                    return;
                // Marks that the current value was read out of an array or reference, where empty
                // cells and text are skipped instead of converted.
                bool fromNonPrimitive = false;
                bool done = false;
                // ReadValueFromNonPrimitive replaces result with a value taken from the array or
                // reference, and the loop runs again so that this value goes through the same
                // switch.
                while (!done)
                {
                    switch (result._valueType)
                    {
                        case ValueType.Error:
                            context.Error = result._error;
                            return;
                        case ValueType.Logical:
                            allTrue = allTrue & result._boolean;
                            hasLogical = true;
                            done = true;
                            break;
                        case ValueType.Empty:
                        case ValueType.Text:
                            if (!fromNonPrimitive)
                            {
                                // Text or empty arguments given directly are converted by
                                // GetLogical, which receives the context and may record an error
                                // there; the check after the loop catches that error.
                                allTrue = allTrue & result.GetLogical(context, true);
                                hasLogical = true;
                            }
                            done = true;
                            break;
                        case ValueType.Number:
                            allTrue = allTrue & result.GetLogical(context, true);
                            hasLogical = true;
                            done = true;
                            break;
                        case ValueType.ValuesArray:
                        case ValueType.ReferencesArray:
                        case ValueType.FunctionReference:
                            fromNonPrimitive = true;
                            result.ReadValueFromNonPrimitive(context, false);
                            break;
                        default:
                            context.Error = CalcError.Value;
                            return;
                    }
                }
            }
            if (context.Error != CalcError.None)
                return;
            // If nothing contributed a logical value, for example only text cells from a
            // reference, the result is #VALUE rather than TRUE.
            if (!hasLogical)
                context.Error = CalcError.Value;
            else
                result.SetValue(allTrue);
        }

    }

    /// <summary>
    /// Converts Roman numeral text to a number. Text longer than 255 characters, or text that
    /// CalcHelper cannot convert, gives #VALUE.
    /// </summary>
    sealed class ARABICFunctionExpression : OneArgumentFunctionExpression
    {
        public ARABICFunctionExpression(Function function, Expression[] args)
          : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(
          EvaluationContext context,
          Value operand,
          ref CellValue result)
        {
            string text = operand.GetText(context, true);
            int intValue;
            if (text.Length <= 255 && CalcHelper.TryConvertRomanNumeralToDecimal(text, out intValue))
                result.SetValue((double)intValue);
            else
                context.Error = CalcError.Value;
        }
    }

    /// <summary>
    /// Counts the areas of a reference. A single reference or a reference returned by a function
    /// counts as 1, a multi-area reference yields its ReferenceCount, and any other value gives
    /// #VALUE.
    /// </summary>
    sealed class AreasFunctionExpression : OneArgumentFunctionExpression
    {
        public AreasFunctionExpression(Function function, Expression[] args)
          : base(function, args)
        {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// Returning false for every index keeps the argument out of single-function wrapping and
        /// out of implicit intersection, because this function inspects the reference itself rather
        /// than a value read from it.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            if (rebuild)
                this.Argument.EvaluateRebuild(context, result);
            else
                this.Argument.EvaluateCore(context, result, true);
            if (context.Error != CalcError.None)
                return;
            switch (result._valueType)
            {
                case ValueType.ReferencesArray:
                case ValueType.FunctionReference:
                    result.SetValue(1.0);
                    break;
                case ValueType.MultiReference:
                    result.SetValue((double)result.ReferenceCount);
                    break;
                default:
                    context.Error = CalcError.Value;
                    break;
            }
        }

    }
}
