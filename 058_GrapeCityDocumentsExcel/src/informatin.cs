/*
 * Implements the worksheet information functions CELL, ISBLANK, ISERR, ERROR.TYPE, ISERROR,
 * ISEVEN, ISODD, ISLOGICAL, ISNA, ISTEXT, ISNONTEXT, ISNUMBER, ISREF, N, NA and TYPE. Each is a
 * subclass of an engine function base: its constructor registers the function name and operand
 * kinds, and it overrides one evaluation method. Errors travel through ectx.Error, and most IS
 * functions reset that error and turn it into their answer. CELL dispatches on its info-type text
 * to private helpers that resolve the referenced sheet and query cell state at the evaluation
 * offset plus the reference coordinates.
 */
using System;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel
{
    internal class CellFunction : ValueFunction
    {
        #region Constructor
        /// <summary>
        /// CELL takes exactly two operands here: the info-type text and a reference.
        /// </summary>
        public CellFunction()
            : base(new[] { "CELL" })
        {
            // Fixed number of parameters
            FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Text),
                                     new Operand(ArgumentValueFlags.Reference, null, false, false)});
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Both arguments are evaluated before anything is checked. Each branch writes into the
        /// same CalcRange, which is returned empty when an error is set.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext ectx, ArgumentReader args)
        {
            string sInfoType = args.GetTextAt(ectx, 0);
            CalcReferenceBase arg1 = args.EvaluateAt(ectx, 1);
            CalcReferenceBase result = new CalcRange(args.Host, true);

            // An error raised while reading either argument ends evaluation with that error and
            // the empty result.
            if (ectx.Error != CalcError.None)
                return result;

            if (arg1 == null)
            {
                ectx.Error = CalcError.Value;
                return result;
            }

            // A reference with no areas gives #NULL!.
            if (arg1.AreaCount == 0)
            {
                ectx.Error = CalcError.Null;
                return result;
            }
            // Most info types look only at the first area. Only "address" receives every area,
            // while "contents" and "type" read through the whole argument.
            CellReference er = arg1.Ranges.First();

            // IsCompare returns 0 on a case-insensitive ordinal match, so "ADDRESS" and "address"
            // select the same branch.
            if (IsCompare(sInfoType, "address") == 0)
            {
                result.OnText(EvaluateAddress(ectx, arg1.Ranges.ToArray()));
            }
            else if (IsCompare(sInfoType, "col") == 0)
            {
                result.OnNumber(EvaluateCol(ectx, er));
            }
            else if (IsCompare(sInfoType, "color") == 0)
            {
                result.OnNumber(EvaluateColor(ectx, er));
            }
            else if (IsCompare(sInfoType, "contents") == 0)
            {
                // Returns the value at row 0, column 0 of the argument, with its type unchanged.
                result.OnValue(arg1.GetCell(0, 0));
            }
            else if (IsCompare(sInfoType, "filename") == 0)
            {
                result.OnText(EvaluateFileName(ectx, er));
            }
            else if (IsCompare(sInfoType, "format") == 0)
            {
                result.OnText(EvaluateFormat(ectx, er));
            }
            else if (IsCompare(sInfoType, "parentheses") == 0)
            {
                result.OnNumber(EvaluateParentheses(ectx, er));
            }
            else if (IsCompare(sInfoType, "prefix") == 0)
            {
                result.OnText(EvaluatePrefix(ectx, er));
            }
            else if (IsCompare(sInfoType, "protect") == 0)
            {
                result.OnNumber(EvaluateProtect(ectx, er));
            }
            else if (IsCompare(sInfoType, "row") == 0)
            {
                result.OnNumber(EvaluateRow(ectx, er));
            }
            else if (IsCompare(sInfoType, "type") == 0)
            {
                result.OnText(EvaluateType(ectx, arg1));
            }
            else if (IsCompare(sInfoType, "width") == 0)
            {
                // "width" yields a one-row, two-column array. The first cell holds the column
                // width as a number, and the second holds whether that width was set by the user,
                // as a logical.
                var t = EvaluateWidth(ectx, er);

                var rowCount = 1;
                var colCount = 2;
                var expr = new CellMatrix(rowCount, colCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);

                expr[0, 0] = new CalcValue() { NumberValue = t.Item1 };
                expr[0, 1] = new CalcValue() { LogicalValue = t.Item2 };

                result.OnArea(expr);
            }
            else
            {
                // Any other info-type text gives #VALUE!.
                ectx.Error = CalcError.Value;
            }

            return result;
        }
        #endregion

        private int IsCompare(string text, string condition)
        {
            return string.Compare(text, condition, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds the reference text. A nonzero SheetIndex is treated as an external reference: it
        /// is prefixed with the book part from BuildBookRef and the sheet prefix, and an empty book
        /// part gives #N/A. A named sheet other than the evaluating one gets "[BookName]", or
        /// "[Book1]" when the workbook has no name, plus the sheet prefix. If that sheet does not
        /// exist, the result is #N/A. A reference to the evaluating sheet gets no prefix.
        /// </summary>
        private string EvaluateAddress(EvalContext ectx, CellReference[] ers)
        {
            var refString = new StringBuilder();
            var fExternal = ers[0].SheetIndex != 0;
            var sheetName = ers[0].SheetName;
            var extRefRoot = "";
            if (fExternal)
            {
                extRefRoot = ectx.Sheet.Workbook.BuildBookRef(ers[0].SheetIndex, sheetName);

                if (string.IsNullOrEmpty(extRefRoot))
                {
                    ectx.Error = CalcError.NA;
                    return string.Empty;       // We don't support external name. 
                }

                refString.Append(extRefRoot);
                ReferenceTextWriter.AppendSheetPrefix(refString, ers[0].SheetName);
            }
            else if (!string.IsNullOrEmpty(sheetName))
            {
                if (!ectx.Sheet.Name.Equals(sheetName))
                {
                    if (ectx.Sheet.Workbook.Sheets[sheetName] == null)
                    {
                        ectx.Error = CalcError.NA;
                        return string.Empty;
                    }

                    if (string.IsNullOrEmpty(ectx.Sheet.Workbook.BookName))
                        refString.Append("[Book1]");
                    else
                        refString.Append($"[{ectx.Sheet.Workbook.BookName}]");

                    ReferenceTextWriter.AppendSheetPrefix(refString, ers[0].SheetName);
                }
            }

            // Areas are joined by commas. Each area's first cell is written 1-based. A relative
            // row 2 evaluated with RowOffset 10 becomes row 13, while an absolute row 2 becomes
            // row 3.
            for (int i = 0; i < ers.Length; ++i)
            {
                if (i > 0)
                {
                    refString.Append(",");
                }

                var region = ers[i];

                // When the workbook's IsCalcDirty is set, coordinates are written with R and C
                // indices. Otherwise they are written as column letters followed by the row
                // number.
                if (ectx.Sheet.Workbook.IsCalcDirty)
                {
                    var regionFirstRow = region.IsAbsolute ? region.Row + 1 : ectx.RowOffset + region.Row + 1;
                    var regionFirstCol = region.IsAbsolute ? region.Column + 1 : ectx.ColumnOffset + region.Column + 1;

                    ReferenceTextWriter.AppendNamedIndex(refString, "R", regionFirstRow, false);
                    ReferenceTextWriter.AppendNamedIndex(refString, "C", regionFirstCol, false);
                }
                else
                {
                    var regionFirstRow = region.IsAbsolute ? region.Row + 1 : ectx.RowOffset + region.Row + 1;
                    var regionFirstCol = region.IsAbsolute ? region.Column + 1 : ectx.ColumnOffset + region.Column + 1;

                    ReferenceTextWriter.AppendColumnLetters(refString, regionFirstCol, false);
                    ReferenceTextWriter.AppendRowNumber(refString, regionFirstRow, false);
                }

                // A range suffix is added only for areas after the first. For relative areas the
                // end coordinate is computed from LastRow and LastColumn plus the evaluation offset.
                if (i > 0 && (region.ColumnCount > 1 || region.RowCount > 1))
                {
                    refString.Append(":");

                    if (ectx.Sheet.Workbook.IsCalcDirty)
                    {
                        var regionLastRow = region.IsAbsolute ? region.LastRow + 1 : ectx.RowOffset + region.LastRow + 1;
                        var regionLastCol = region.IsAbsolute ? region.LastColumn + 1 : ectx.ColumnOffset + region.LastColumn + 1;

                        ReferenceTextWriter.AppendNamedIndex(refString, "R", regionLastRow, false);
                        ReferenceTextWriter.AppendNamedIndex(refString, "C", regionLastCol, false);
                    }
                    else
                    {
                        var regionLastRow = region.IsAbsolute ? region.LastRow + 1 : ectx.RowOffset + region.LastRow + 1;
                        var regionLastCol = region.IsAbsolute ? region.LastColumn + 1 : ectx.ColumnOffset + region.LastColumn + 1;

                        ReferenceTextWriter.AppendColumnLetters(refString, regionLastCol, false);
                        ReferenceTextWriter.AppendRowNumber(refString, regionLastRow, false);
                    }
                }
            }

            return refString.ToString();
        }

        /// <summary>
        /// CheckReference only sets #N/A for a missing sheet or book. The column number itself
        /// comes from ColumnReferenceFunction.
        /// </summary>
        private double EvaluateCol(EvalContext ectx, CellReference er)
        {
            CheckReference(ectx, er);
            if (ectx.Error != CalcError.None)
                return 0;

            return ColumnReferenceFunction.ComputeColumn(ectx, er);
        }

        /// <summary>
        /// Evaluates the argument to one value. It returns "b" for empty, "l" for text, and "v" for
        /// anything else, including numbers, logicals and errors.
        /// </summary>
        private string EvaluateType(EvalContext ectx, CalcReferenceBase result)
        {
            CalcValue element = result.Evaluate(ectx);

            if (element.RawType == ValueKind2.Empty)
                return "b";
            else if (element.RawType == ValueKind2.Text)
                return "l";
            else
                return "v";
        }

        /// <summary>
        /// A missing sheet gives #N/A. For a local reference the result is the workbook directory,
        /// a separator, "[BookName]" and the sheet name: directory D, book B and sheet S give D, a
        /// separator, then "[B]S". For an external reference the root comes from GetSheetNameAt,
        /// using the zero-based index SheetIndex - 1, and the sheet name is appended directly.
        /// </summary>
        private string EvaluateFileName(EvalContext ectx, CellReference er)
        {
            var refString = new StringBuilder();

            if (GetWorkSheet(ectx, er) == null)
            {
                ectx.Error = CalcError.NA;
                return string.Empty;
            }

            var isExternalRef = er.SheetIndex != 0;
            var book = ectx.Sheet.Workbook;
            var extRefRoot = string.Empty;
            if (isExternalRef)
                extRefRoot = book.GetSheetNameAt(er.SheetIndex - 1, er.SheetName);
            else
                extRefRoot = FileSystemPaths.GetDirectoryName(book.BookFullName);

            // An empty root returns an empty string without setting an error. This differs from
            // the missing-sheet case, which gives #N/A.
            if (string.IsNullOrEmpty(extRefRoot))
                return string.Empty; // We don't support external name. 

            refString.Append(extRefRoot);
            if (!isExternalRef)
            {
                refString.Append(System.IO.Path.DirectorySeparatorChar);
                refString.Append($"[{book.BookName}]");
            }

            // Without an explicit sheet name, the evaluating sheet's name is used.
            refString.Append(string.IsNullOrEmpty(er.SheetName) ? ectx.Sheet.Name : er.SheetName);
            return refString.ToString();
        }

        /// <summary>
        /// Returns 1 when the sheet reports the cell as protected, otherwise 0. The cell is located
        /// at the evaluation offset plus the reference's row and column.
        /// </summary>
        private double EvaluateProtect(EvalContext ectx, CellReference er)
        {
            IWorksheet3 sheet = GetWorkSheet(ectx, er);
            if (sheet == null)
            {
                ectx.Error = CalcError.NA;
                return 0;
            }

            int iRow = ectx.RowOffset + er.Row;
            int iCol = ectx.ColumnOffset + er.Column;
            return sheet.GetProtected(iRow, iCol) ? 1 : 0;
        }

        /// <summary>
        /// Returns 1 when GetNegativeFormat reports true for the cell, otherwise 0. A missing sheet
        /// gives #N/A and 0.
        /// </summary>
        private double EvaluateColor(EvalContext ectx, CellReference er)
        {
            IWorksheet3 sheet = GetWorkSheet(ectx, er);
            if (sheet == null)
            {
                ectx.Error = CalcError.NA;
                return 0;
            }

            int iRow = ectx.RowOffset + er.Row;
            int iCol = ectx.ColumnOffset + er.Column;
            return sheet.GetNegativeFormat(iRow, iCol) ? 1 : 0;
        }

        /// <summary>
        /// Returns the number format text the sheet gives for the cell, or an empty string with
        /// #N/A when the sheet cannot be resolved.
        /// </summary>
        private string EvaluateFormat(EvalContext ectx, CellReference er)
        {
            IWorksheet3 sheet = GetWorkSheet(ectx, er);
            if (sheet == null)
            {
                ectx.Error = CalcError.NA;
                return string.Empty;
            }

            int iRow = ectx.RowOffset + er.Row;
            int iCol = ectx.ColumnOffset + er.Column;
            return sheet.GetNumberFormat(iRow, iCol);
        }

        /// <summary>
        /// Returns 1 when the cell's negative format uses parentheses, otherwise 0.
        /// </summary>
        private double EvaluateParentheses(EvalContext ectx, CellReference er)
        {
            IWorksheet3 sheet = GetWorkSheet(ectx, er);
            if (sheet == null)
            {
                ectx.Error = CalcError.NA;
                return 0;
            }

            int iRow = ectx.RowOffset + er.Row;
            int iCol = ectx.ColumnOffset + er.Column;
            return sheet.GetNegativeFormatWithParenthesis(iRow, iCol) ? 1 : 0;
        }

        /// <summary>
        /// The referenced sheet must resolve, otherwise the result is #N/A and an empty string.
        /// </summary>
        private string EvaluatePrefix(EvalContext ectx, CellReference er)
        {
            if (GetWorkSheet(ectx, er) == null)
            {
                ectx.Error = CalcError.NA;
                return string.Empty;
            }

            int iRow = ectx.RowOffset + er.Row;
            int iCol = ectx.ColumnOffset + er.Column;
            return ectx.Sheet.GetHAlignment(iRow, iCol);
        }

        private double EvaluateRow(EvalContext ectx, CellReference er)
        {
            CheckReference(ectx, er);
            if (ectx.Error != CalcError.None)
                return 0;

            return RowReferenceFunction.ComputeRow(ectx, er);
        }

        /// <summary>
        /// Returns the column width together with a flag telling whether it is user-defined. An
        /// unresolved sheet gives (0, false) and #N/A.
        /// </summary>
        private Tuple<double, bool> EvaluateWidth(EvalContext ectx, CellReference er)
        {
            IWorksheet3 sheet = GetWorkSheet(ectx, er);
            if (sheet == null)
            {
                ectx.Error = CalcError.NA;
                return new Tuple<double, bool>(0, false);
            }

            int iRow = ectx.RowOffset + er.Row;
            int iCol = ectx.ColumnOffset + er.Column;

            return sheet.GetColWidthAndIsUserDefined(iRow, iCol);
        }

        /// <summary>
        /// Applies the same sheet and book checks as EvaluateAddress without building any text. It
        /// only sets #N/A, so callers must test ectx.Error afterwards.
        /// </summary>
        private void CheckReference(EvalContext ectx, CellReference er)
        {
            bool fExternalRef = er.SheetIndex != 0;
            string sheetName = er.SheetName;

            if (fExternalRef)
            {
                string extRefRoot = ectx.Sheet.Workbook.BuildBookRef(er.SheetIndex, sheetName);

                if (string.IsNullOrEmpty(extRefRoot))
                {
                    ectx.Error = CalcError.NA;
                }
            }
            else if (!string.IsNullOrEmpty(sheetName))
            {
                if (!ectx.Sheet.Name.Equals(sheetName))
                {
                    if (ectx.Sheet.Workbook.Sheets[sheetName] == null)
                    {
                        ectx.Error = CalcError.NA;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sheet the reference points to. External references go through GetSheetAt, a
        /// named sheet other than the evaluating one is looked up by name, and everything else is
        /// the evaluating sheet. A null return means not found, and every caller turns it into
        /// #N/A.
        /// </summary>
        private IWorksheet3 GetWorkSheet(EvalContext ectx, CellReference er)
        {
            bool fExternalRef = er.SheetIndex != 0;
            string sheetName = er.SheetName;

            if (fExternalRef)
            {
                return ectx.Sheet.Workbook.GetSheetAt(er.SheetIndex, sheetName);
            }
            else
            {
                if (!string.IsNullOrEmpty(sheetName))
                {
                    if (!ectx.Sheet.Name.Equals(sheetName))
                    {
                        return ectx.Sheet.Workbook.Sheets[sheetName];
                    }
                }

                return ectx.Sheet;
            }
        }
    }

    internal class IsBlankFunction : LogicalFunction
    {
        #region Constructor
        public IsBlankFunction()
            : base(new[] { "ISBLANK" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// An error met while reading the argument is cleared, so ISBLANK of an error is FALSE and
        /// the error does not spread.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcValue arg0 = args.GetScalarAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                ectx.ResetError();
                return false;
            }

            return arg0.Type == ValueKind2.Empty;
        }
        #endregion
    }

    internal class IsErrFunction : LogicalFunction
    {
        #region Constructor
        public IsErrFunction()
            : base(new[] { "ISERR" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Any error except #N/A counts. This applies both to an error raised during evaluation and
        /// to an error value held in the argument. #N/A, raised or held, gives FALSE. A raised
        /// error is always cleared first.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcValue arg0 = args.GetScalarAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                if (ectx.Error != CalcError.NA)
                {
                    ectx.ResetError();
                    return true;
                }
                else
                {
                    ectx.ResetError();
                    return false;
                }
            }

            if (arg0.Type == ValueKind2.Error && arg0.ErrorValue != CalcError.NA)
                return true;
            else
                return false;
        }
        #endregion
    }

    internal class ErrorTypeFunction : NumberFunction
    {
        #region Constructor
        public ErrorTypeFunction()
            : base(new[] { "ERROR.TYPE" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Returns the numeric value of the CalcError enum member, whether the error was raised
        /// during evaluation (and then cleared) or held as a value. A non-error argument sets #N/A.
        /// </summary>
        protected override double EvaluateNumber(EvalContext ectx, ArgumentReader args)
        {
            CalcValue arg0 = args.GetScalarAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                CalcError s = ectx.Error;
                ectx.ResetError();
                return (int)s;
            }

            if (arg0.RawType == ValueKind2.Error)
            {
                return (int)arg0.ErrorValue;
            }
            else
            {
                ectx.Error = CalcError.NA;
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Follows the same rules as EvaluateNumber, but works through a status passed by
        /// reference. An incoming error is consumed, reset to None and returned as its number. A
        /// non-error value sets status to NA.
        /// </summary>
        public static double ComputeErrorType(ref CalcError status, CalcValue x1)
        {
            // Errors are propagated
            if (status != CalcError.None)
            {
                CalcError errorValue = status;
                status = CalcError.None;
                return (int)errorValue;
            }

            if (x1.RawType == ValueKind2.Error)
            {
                return (int)x1.ErrorValue;
            }
            else
            {
                // Return value not available if values are not errors
                status = CalcError.NA;
                return 0;
            }
        }
    }

    internal class IsErrorFunction : LogicalFunction
    {
        #region Constructor
        public IsErrorFunction()
            : base(new[] { "ISERROR" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Every error counts, #N/A included. A raised error is cleared and gives TRUE.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcValue arg0 = args.GetScalarAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                ectx.ResetError();
                return true;
            }

            if (arg0.RawType == ValueKind2.Error)
                return true;
            else
                return false;
        }
        #endregion
    }

    internal class IsEvenFunction : LogicalFunction
    {
        #region Constructor
        public IsEvenFunction()
            : base(new[] { "ISEVEN" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// A reference must be a single area with exactly one cell, otherwise the result is
        /// #VALUE!. Logicals also give #VALUE!. Text goes through ToNumber, and a failed conversion
        /// passes that error on. Evenness is tested on the floor of the absolute value: -3.7
        /// becomes 3 and gives FALSE, while 2.9 becomes 2 and gives TRUE.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcReferenceBase arg0 = args.EvaluateAt(ectx, 0);
            if (arg0 == null || (arg0.RefKind == ReferenceKind2.Reference && (arg0.AreaCount != 1 || arg0.CountCells(CriteriaTypeFlags.All) != 1)))
            {
                ectx.Error = CalcError.Value;
                return false;
            }

            CalcValue arg = arg0.GetCell(0, 0);

            if (arg.Type == ValueKind2.Logical)
            {
                ectx.Error = CalcError.Value;
                return false;
            }

            CalcError err = CalcError.None;
            double number = ValueConversion.ToNumber(arg, ref err, args.Settings, args.Formatting);
            if (err != CalcError.None)
            {
                ectx.Error = err;
                return false;
            }

            if (Math.Floor(Math.Abs(number)) % 2 == 0)
                return true;
            else
                return false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// This static variant applies the same rules through a status passed by reference. An
        /// incoming error returns FALSE and leaves the status unchanged. Number formatting comes
        /// from arg0.Calc instead of the argument reader.
        /// </summary>
        public static bool IsEven(ref CalcError status, CalcSettings settings, CalcReferenceBase arg0)
        {
            if (status != CalcError.None)
            {
                return false;
            }

            if (arg0 == null || (arg0.RefKind == ReferenceKind2.Reference && (arg0.AreaCount != 1 || arg0.CountCells(CriteriaTypeFlags.All) != 1)))
            {
                status = CalcError.Value;
                return false;
            }

            CalcValue arg = arg0.GetCell(0, 0);

            if (arg.Type == ValueKind2.Logical)
            {
                status = CalcError.Value;
                return false;
            }

            double number = ValueConversion.ToNumber(arg, ref status, settings, arg0.Calc);
            if (status != CalcError.None)
            {
                return false;
            }

            if (Math.Floor(Math.Abs(number)) % 2 == 0)
                return true;
            else
                return false;
        }
        #endregion
    }

    internal class IsOddFunction : ValueFunction
    {
        #region Constructor
        public IsOddFunction()
            : base(new[] { "ISODD" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// A single-area argument is answered cell by cell with an array of the same shape. Number
        /// and text cells are converted, errors are copied, and logical, array and user-defined
        /// cells become #VALUE!. Empty cells keep the default FALSE because no case matches them.
        /// Other volatile or reference arguments are answered as a scalar. Anything else gives
        /// #NUM!.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext ectx, ArgumentReader args)
        {
            CalcReferenceBase arg0 = args.EvaluateAt(ectx, 0);
            CalcReferenceBase result = new CalcRange(args.Host, true);

            if (arg0 == null || (arg0.RefKind == ReferenceKind2.Reference && (arg0.AreaCount != 1 || arg0.CountCells(CriteriaTypeFlags.All) != 1)))
            {
                ectx.Error = CalcError.Value;
                return result;
            }

            if (arg0.HasSingleArea)
            {
                CellMatrix source = arg0.GetRange(0, AllocationKind.None);
                int rowCount = source.RowCount;
                int colCount = source.ColumnCount;

                CalcValue defaultValue = default(CalcValue);
                defaultValue.LogicalValue = false;
                CellMatrix matrixResult = new CellMatrix(rowCount, colCount, defaultValue, ArrayOptions.Default, AllocationKind.None);
                // The cursor is advanced before each write, which keeps dst in step with the
                // row-by-row enumeration of source.
                ChunkCursor dst = matrixResult.RowView.TryGetCursor();

                foreach (CalcValue src in source.RowView)
                {
                    dst.Advance();

                    switch (src.RawType)
                    {
                        case ValueKind2.Number:
                        case ValueKind2.Text:
                            CalcError err = CalcError.None;
                            double number = ValueConversion.ToNumber(src, ref err, args.Settings, args.Formatting);
                            if (err != CalcError.None)
                            {
                                dst.Current2 = new CalcValue() { ErrorValue = err };
                            }
                            else
                            {
                                // The floor of a non-negative number leaves a remainder of 0 or 1,
                                // so > 0.5 tests for 1. For example, 3.2 gives 3, a remainder of
                                // 1, and TRUE.
                                dst.Current2 = new CalcValue() { LogicalValue = (Math.Floor(Math.Abs(number)) % 2) > 0.5 };
                            }
                            break;
                        case ValueKind2.Error:
                            dst.Current2 = src;
                            break;
                        case ValueKind2.Logical:
                        case ValueKind2.Array:
                        case ValueKind2.UserDefined:
                            dst.Current2 = new CalcValue() { ErrorValue = CalcError.Value };
                            break;
                    }
                }

                result.OnArea(matrixResult);
            }
            else if (arg0.IsVolatile || arg0.RefKind == ReferenceKind2.Reference)
            {
                CalcValue arg = arg0.GetCell(0, 0);

                if (arg.Type == ValueKind2.Logical)
                {
                    ectx.Error = CalcError.Value;
                    return result;
                }

                CalcError err = CalcError.None;
                double number = ValueConversion.ToNumber(arg, ref err, args.Settings, args.Formatting);

                if (err != CalcError.None)
                {
                    ectx.Error = err;
                    return result;
                }

                result.OnLogical((Math.Floor(Math.Abs(number)) % 2) > 0.5);
            }
            else
            {
                ectx.Error = CalcError.Num;
            }

            return result;
        }
        #endregion
    }

    internal class IsLogicalFunction : LogicalFunction
    {
        #region Constructor
        public IsLogicalFunction()
            : base(new[] { "ISLOGICAL" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// A raised error is cleared and gives FALSE. Only a value of logical type gives TRUE.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcValue arg0 = args.GetScalarAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                ectx.ResetError();
                return false;
            }

            if (arg0.Type == ValueKind2.Logical)
                return true;
            else
                return false;
        }
        #endregion
    }

    internal class IsNaFunction : LogicalFunction
    {
        #region Constructor
        public IsNaFunction()
            : base(new[] { "ISNA" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// #N/A counts both as a raised error and as an error value. Every other error gives FALSE,
        /// and any raised error is cleared.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcValue arg0 = args.GetScalarAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                if (ectx.Error == CalcError.NA)
                {
                    ectx.ResetError();
                    return true;
                }
                else
                {
                    ectx.ResetError();
                    return false;
                }
            }

            if (arg0.Type == ValueKind2.Error && arg0.ErrorValue == CalcError.NA)
                return true;
            else
                return false;
        }
        #endregion
    }

    internal class IsTextFunction : LogicalFunction
    {
        #region Constructor
        public IsTextFunction()
            : base(new[] { "ISTEXT" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// A raised error is cleared and gives FALSE, so only actual text gives TRUE.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcValue arg0 = args.GetScalarAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                ectx.ResetError();
                return false;
            }

            if (arg0.Type == ValueKind2.Text)
                return true;
            else
                return false;
        }
        #endregion
    }

    internal class IsNonTextFunction : LogicalFunction
    {
        #region Constructor
        public IsNonTextFunction()
            : base(new[] { "ISNONTEXT" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// This is the inverse of ISTEXT: a raised error is cleared and gives TRUE, because an
        /// error is not text.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcValue arg0 = args.GetScalarAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                ectx.ResetError();
                return true;
            }

            if (arg0.Type == ValueKind2.Text)
                return false;
            else
                return true;
        }
        #endregion
    }

    internal class IsNumberFunction : LogicalFunction
    {
        #region Constructor
        public IsNumberFunction()
            : base(new[] { "ISNUMBER" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Only a number-type value gives TRUE. Numeric-looking text and raised errors, which are
        /// cleared, give FALSE.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcValue arg0 = args.GetScalarAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                ectx.ResetError();
                return false;
            }

            return arg0.Type == ValueKind2.Number;
        }
        #endregion
    }

    internal class IsRefFunction : LogicalFunction
    {
        #region Constructor
        public IsRefFunction()
            : base(new[] { "ISREF" })
        {
            // Fixed number of parameters
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Element });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The answer depends only on the argument's kind. A raised error is cleared but does not
        /// change the result.
        /// </summary>
        public override bool EvaluateLogical(EvalContext ectx, ArgumentReader args)
        {
            CalcReferenceBase arg0 = args.EvaluateAt(ectx, 0);
            if (ectx.Error != CalcError.None)
            {
                ectx.ResetError();
            }

            if (arg0.RefKind == ReferenceKind2.Reference)
                return true;
            else
                return false;
        }
        #endregion
    }

    internal class NFunction : ValueFunction
    {
        #region Constructor
        public NFunction()
            : base(new[] { "N" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }
        #endregion

        #region Overrides
        /// <summary>
        /// A constant single-area argument, such as an array literal, is converted element by
        /// element into an array of the same size. Any other argument is reduced to the cell at row
        /// 0, column 0 and converted to a single value.
        /// </summary>
        public override CalcReferenceBase EvaluateResult(EvalContext ectx, ArgumentReader args)
        {
            CalcReferenceBase arg0 = args.EvaluateAt(ectx, 0);

            if (arg0.RefKind == ReferenceKind2.Const && arg0.HasSingleArea)
            {
                CellMatrix source = arg0.GetRange(0, AllocationKind.None);
                int rowCount = source.GetDimension(0), colCount = source.GetDimension(1);

                CellMatrix values = new CellMatrix(rowCount, colCount, default(CalcValue), ArrayOptions.Default, AllocationKind.None);
                for (int r = 0; r < rowCount; r++)
                {
                    for (int c = 0; c < colCount; c++)
                    {
                        values[r, c] = ToNumber(source[r, c]);
                    }
                }
                var ex = new CalcRange(ectx.Context, true);

                ex.OnArea(values);

                return ex;
            }
            else
            {
                var ex = new CalcRange(ectx.Context, true);
                ex.OnValue(ToNumber(arg0.GetCell(0, 0)));
                return ex;
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Numbers are kept, TRUE becomes 1 and FALSE becomes 0, and errors are kept as errors.
        /// Text, empty and every other kind become 0.
        /// </summary>
        private CalcValue ToNumber(CalcValue z)
        {
            switch (z.Type)
            {
                case ValueKind2.Number:
                    return new CalcValue() { NumberValue = z.NumberValue };
                case ValueKind2.Logical:
                    return new CalcValue() { NumberValue = z.LogicalValue ? 1 : 0 };
                case ValueKind2.Error:
                    return new CalcValue() { ErrorValue = z.ErrorValue };
                default:
                    return new CalcValue() { NumberValue = 0D };
            }
        }
        #endregion
    }

    internal class NaFunction : ElementFunction
    {
        public NaFunction()
            : base(new[] { "NA" })
        {
        }

        /// <summary>
        /// NA takes no arguments and always returns the #N/A error value.
        /// </summary>
        protected override CalcValue EvaluateValue(EvalContext ectx, ArgumentReader args)
        {
            return new CalcValue() { ErrorValue = CalcError.NA };
        }
    }

    internal class TypeFunction : NumberFunction
    {
        public TypeFunction()
            : base(new[] { "TYPE" })
        {
            this.FixedArguments = new OperandList(new ArgumentValueFlags[] { ArgumentValueFlags.Value });
        }

        /// <summary>
        /// A raised error gives 16 and is cleared. A constant single-area argument such as an array
        /// literal gives 64. Otherwise the evaluated value decides: empty and number give 1, text
        /// gives 2, logical gives 4, and user-defined gives #VALUE! with 0. Every other kind, error
        /// values included, gives 16.
        /// </summary>
        protected override double EvaluateNumber(EvalContext ectx, ArgumentReader args)
        {
            CalcReferenceBase arg0 = args.EvaluateAt(ectx, 0);

            if (ectx.Error != CalcError.None)
            {
                ectx.ResetError();
                return 16;
            }

            if (arg0.HasSingleArea && arg0.RefKind == ReferenceKind2.Const)
            {
                return 64;
            }

            CalcValue result = arg0.Evaluate(ectx);

            switch (result.RawType)
            {
                case ValueKind2.Empty:
                case ValueKind2.Number: return 1;
                case ValueKind2.Text: return 2;
                case ValueKind2.Logical: return 4;
                case ValueKind2.UserDefined: ectx.Error = CalcError.Value; return 0;
                default: return 16;
            }
        }
    }
}
