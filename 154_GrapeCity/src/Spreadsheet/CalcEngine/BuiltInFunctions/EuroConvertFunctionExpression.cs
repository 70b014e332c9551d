/*
 * Implements a euro-currency conversion function: it converts a number from one listed currency
 * code to another by going through the euro, using a fixed rate table. EvaluateAsMultiCellsCore
 * first rejects any argument that does not come down to one cell, then reads the amount through
 * TryReadNumber and looks up both rates through TryGetFixedConversionRate. It then applies the
 * optional precision arguments and rounds with GetPrecision. Unparse adds an external-workbook
 * prefix to the function name when exporting.
 */
using GrapeCity.CalcEngine;
using System;
using System.Text;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class EUROCONVERTFunctionExpression : MultiArgumentsFunctionExpression
    {
        public EUROCONVERTFunctionExpression(Function func, Expression[] args)
            : base(func, args)
        {
        }

        /// <summary>
        /// Returning false for every argument index here and in the next two overrides means no
        /// argument gets single-cell treatment, a SINGLE wrapper or implicit intersection. The
        /// per-argument loop in EvaluateAsMultiCellsCore enforces the one-cell rule itself.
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

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // Each evaluated argument occupies a slot from startIndex; argument i is at startIndex
            // + i.
            int count = ExpressionCount;
            {
                Value arg1;
                for (int i = 0; i < count; i++)
                {
                    switch (((PrimitiveValue)(arg1 = context.GetValue(startIndex + i)))._valueType)
                    {
                        case ValueType.Reference:
                        case ValueType.MultiCell:
                            {
                                // A reference or multi-cell value is only accepted when it points
                                // at exactly one cell; a two-cell range fails with
                                // InvalidOperation before any conversion runs.
                                if (!arg1.IsReferredOneCell())
                                {
                                    context.Error = CalcError.InvalidOperation;
                                    return;
                                }
                            }
                            break;
                        case ValueType.MultiReference:
                            {
                                // A multi-area reference is narrowed to its first area (index 0)
                                // in place, and that area must then be a single cell.
                                arg1.SetReference(arg1.GetReference(context, 0), arg1.ReferenceSource);
                                if (!arg1.IsReferredOneCell())
                                {
                                    context.Error = CalcError.InvalidOperation;
                                    return;
                                }
                            }
                            break;
                        default:
                            // Value types ranking at or above ValuesArray (array values) are
                            // rejected; scalars pass.
                            if (arg1._valueType >= ValueType.ValuesArray)
                            {
                                context.Error = CalcError.InvalidOperation;
                                return;
                            }
                            break;
                    }
                }
            }

            Value arg = context.GetValue(startIndex);
            double value;
            // TryReadNumber has already set the error when it returns false, so this only stops
            // evaluation.
            if (!TryReadNumber(context, arg, out value))
            {
                return;
            }

            // Arguments 2 and 3 are the source and target currency codes, read as text with
            // conversion allowed.
            var currencyFromText = context.GetValue(startIndex + 1).GetText(context, true);
            var currencyToText = context.GetValue(startIndex + 2).GetText(context, true);

            double rateFrom, rateTo;

            // Both codes must be in the rate table; if either is unknown, the else branch at the
            // end sets InvalidOperation.
            if (TryGetFixedConversionRate(currencyFromText, out rateFrom)
                && TryGetFixedConversionRate(currencyToText, out rateTo))
            {
                int argCount = ExpressionCount;
                if (context.Error == 0)
                {
                    bool triangulationPrecision;
                    int fullprecision;
                    if (argCount >= 4)
                    {
                        // The optional fourth argument turns off the final rounding to the target
                        // currency's precision. If it cannot be read as a logical, the error is
                        // cleared and it is read as a number, where any nonzero value counts as
                        // true.
                        triangulationPrecision = context.GetValue(startIndex + 3).GetLogical(context, true);
                        if (context.Error != CalcError.None)
                        {
                            context.SetErrorDirect(CalcError.None);
                            triangulationPrecision = context.GetValue(startIndex + 3).GetNumber(context, true) != 0;
                        }

                        if (argCount == 5)
                        {
                            // The optional fifth argument sets how many decimal places the euro
                            // intermediate is rounded to. Values under 3 fail, and values over 15
                            // are clamped to 15, the limit Math.Round accepts for digits.
                            fullprecision = context.CastToInt(context.GetValue(startIndex + 4).GetNumber(context, true));
                            if (fullprecision < 3)
                            {
                                context.SetErrorDirect(CalcError.InvalidOperation);
                                return;
                            }
                            else if (fullprecision > 15)
                            {
                                fullprecision = 15;
                            }
                        }
                        else
                            fullprecision = 0;
                    }
                    else
                    {
                        triangulationPrecision = false;
                        // A precision of 0 means the intermediate is not rounded at all.
                        fullprecision = 0;
                    }

                    // Identical codes, compared without regard to case, return the amount
                    // unchanged, with neither rounding step applied.
                    if (string.Equals(currencyFromText, currencyToText, StringComparison.OrdinalIgnoreCase))
                    {
                        result.SetValue(value);
                        return;
                    }
                    else
                    {
                        // Rates are units of the currency per one euro (EUR is 1), so dividing
                        // gives the euro amount and multiplying gives the target amount. For
                        // example, 10 EUR to DEM gives 10 / 1 = 10, then 10 × 1.95583 = 19.5583,
                        // which is rounded to 19.56.
                        double num = value / rateFrom;
                        if (fullprecision != 0)
                        {
                            num = Math.Round(num, fullprecision);
                        }
                        double destValue = num * rateTo;
                        if (!triangulationPrecision)
                        {
                            int precision1, precision2;
                            GetPrecision(currencyToText, out precision1, out precision2);
                            // Only the calculation precision from GetPrecision is used here: 0
                            // decimals for the codes grouped as whole-unit currencies, 2 for all
                            // others.
                            destValue = Math.Round(destValue, precision1);
                        }
                        result.SetValue(destValue);
                    }
                }
                // Any error still set after the reads, from this branch or an earlier one, is
                // reported as InvalidOperation instead of its own code.
                if (context.Error != CalcError.None)
                {
                    context.SetErrorDirect(CalcError.InvalidOperation);
                    return;
                }
            }
            else
            {
                context.SetErrorDirect(CalcError.InvalidOperation);
                return;
            }

        }

        /// <summary>
        /// Converts one argument to a double, looping until the value has a primitive type. Blank
        /// reads as 0, and a logical reads as -1 for true and 0 for false. Text is tried as a
        /// number first, then as a date-time. An error argument becomes InvalidOperation rather
        /// than keeping its own code.
        /// </summary>
        private static bool TryReadNumber(EvaluationContext context, Value arg, out double value)
        {
            while (true)
            {
                switch (arg._valueType)
                {
                    case ValueType.Empty:
                        value = 0;
                        return true;

                    case ValueType.Error:
                        context.SetErrorDirect(CalcError.InvalidOperation);
                        value = 0;
                        return false;

                    case ValueType.Logical:
                        value = arg._boolean ? -1 : 0;
                        return true;

                    case ValueType.Text:
                        // Try converting the text.
                        // DateTime conversion result also indicates a number.
                        unchecked
                        {
                            // The parse writes into the shared context._dblValue field, which is
                            // copied out right away before any other use.
                            if (context.TryConvertToDouble(arg._text, ref context._dblValue))
                            {
                                value = context._dblValue;
                                return true;
                            }

                            if (context.TryConvertToDateTime(arg._text, ref context._dblValue))
                            {
                                value = context._dblValue;
                                return true;
                            }
                        }

                        context.SetErrorDirect(CalcError.InvalidOperation);
                        value = 0;
                        return false;

                    case ValueType.Number:
                        value = arg._number;
                        return true;

                    case ValueType.DateTime:
                        // A date becomes its serial number; the result depends on the workbook's
                        // 1904 date system setting and the Excel date-compatibility mode.
                        value = CalcHelper.ToNumber(arg._date, context._date1904, context.ExcelDateTimeCompatible);
                        return true;

                    case ValueType.TimeSpan:
                        value = CalcHelper.ToNumber(arg._timeSpan);
                        return true;
                }

                // Not a (multi) cell value. May be internal types. Retry as a value.
                arg.ReadValueFromNonPrimitive(context, false);
            }
        }

        /// <summary>
        /// Looks up a code in the fixed rate table without regard to case. It returns false, with
        /// rate 0, for any code not listed, including an empty string.
        /// </summary>
        private bool TryGetFixedConversionRate(string currency, out double rate)
        {
            switch (currency.ToUpperInvariant())
            {
                case "BEF":
                case "LUF":
                    rate = 40.3399;
                    break;

                case "DEM":
                    rate = 1.95583;
                    break;

                case "ESP":
                    rate = 166.386;
                    break;

                case "FRF":
                    rate = 6.55957;
                    break;

                case "IEP":
                    rate = 0.787564;
                    break;

                case "ITL":
                    rate = 1936.27;
                    break;

                case "NLG":
                    rate = 2.20371;
                    break;

                case "ATS":
                    rate = 13.7603;
                    break;

                case "PTE":
                    rate = 200.482;
                    break;

                case "FIM":
                    rate = 5.94573;
                    break;

                case "GRD":
                    rate = 340.75;
                    break;

                case "SIT":
                    rate = 239.64;
                    break;

                case "EUR":
                    rate = 1;
                    break;

                default:
                    rate = 0;
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Gives the calculation and display decimal counts for a target currency code. Any code
        /// not listed here, EUR included, gets 2 and 2.
        /// </summary>
        private void GetPrecision(string currency, out int calculationPrecision, out int displayPrecision)
        {
            var upperCaseText = currency.ToUpperInvariant();
            switch (upperCaseText)
            {
                case "BEF":
                case "LUF":
                case "ESP":
                case "ITL":
                    calculationPrecision = 0;
                    displayPrecision = 0;
                    break;

                case "PTE":
                case "GRD":
                    calculationPrecision = 0;
                    displayPrecision = 2;
                    break;

                default:
                    calculationPrecision = 2;
                    displayPrecision = 2;
                    break;
            }
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            // When exporting, the function name is prefixed with "[n]!", where n is the 1-based
            // index of the workbook returned by GetEuroConvertLibraryWorkbook. An index of 0, for
            // example, writes "[1]!". Other engines, or normal unparsing, write only the base
            // form.
            if (engine.IsExporting)
            {
                if (engine is SpreadsheetFormulaEngine)
                {
                    var workbook = (engine as SpreadsheetFormulaEngine).ContextWorkbook;
                    var externalWorkbook = workbook.GetEuroConvertLibraryWorkbook();
                    sb.Append('[');
                    sb.Append((externalWorkbook._workbookIndex + 1).ToString(SpreadsheetHelper.InvariantCultureInfo));
                    sb.Append(']');
                    sb.Append('!');
                }
            }

            base.Unparse(engine, sb);
        }
    }
}
