/*
 * TEXTSPLIT and TEXTJOIN are implemented here. TEXTSPLIT evaluates six arguments and rejects a
 * missing text, a call with neither delimiter, or multi-area input. It then walks the cells of the
 * text argument, reading the ignore-empty, match-mode and pad values at the same position. Each
 * text is split through SplitToMatrix and SplitText, using delimiter lists gathered once by
 * CollectTexts. A single-cell text with no array options returns the whole two-dimensional split;
 * otherwise each cell keeps only its first piece. TEXTJOIN concatenates every cell of its value
 * arguments, placing delimiter cells between them in rotation.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// TEXTSPLIT
    /// </summary>
    internal class TextSplitFunction : GrapeCity.Documents.Excel.ValueFunction
    {
        public TextSplitFunction() : base("TEXTSPLIT")
        {
            // The six value operands, in order, are text, column delimiter, row delimiter,
            // ignore-empty flag, match mode and pad value.
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value));
        }

        public override CalcReferenceBase EvaluateResult(EvalContext calcInfo, ArgumentReader args)
        {
            CalcReferenceBase text = args.EvaluateAt(calcInfo, 0);
            // A null text makes the whole call #VALUE!, unlike the per-cell failures later, which
            // land in single cells of the result.
            if (text == null)
            {
                calcInfo.Error = CalcError.Value;
                return null;
            }

            //TEXTSPLIT must specify the col delimiter or the row delimiter.
            CalcReferenceBase colDelim = args.EvaluateAt(calcInfo, 1);
            CalcReferenceBase rowDelim = args.EvaluateAt(calcInfo, 2);
            if (rowDelim == null && colDelim == null)
            {
                calcInfo.Error = CalcError.Value;
                return null;
            }

            CalcReferenceBase ignoreEmpty = args.EvaluateAt(calcInfo, 3);
            CalcReferenceBase matchMode = args.EvaluateAt(calcInfo, 4);
            CalcReferenceBase padWith = args.EvaluateAt(calcInfo, 5);

            if (calcInfo.Error != CalcError.None)
                return null;

            //Get the real max rows and cols
            List<CalcReferenceBase> argList = new List<CalcReferenceBase> { text, ignoreEmpty, matchMode, padWith };
            // The delimiters are left out of the size calculation because each delimiter argument
            // is applied as one whole list to every cell, not paired by position.
            var (maxRows, maxCols) = ArrayHelpers.GetDimensions(calcInfo, argList);

            // The matrix is allocated before the delimiter scan so that the error path below can
            // fill it.
            var resultMatrix = new CellMatrix(maxRows, maxCols);

            // A multi-area argument makes the whole result #VALUE! rather than a matrix.
            if (ArrayHelpers.HasMultipleAreas(new List<CalcReferenceBase>() { text, colDelim, rowDelim, ignoreEmpty, matchMode }))
            {
                calcInfo.Error = CalcError.Value;
                return null;
            }

            // This flag is set when any delimiter cell is empty text. It then turns every text
            // cell that is not already an error into #VALUE!.
            bool hasTextDelimiterInDelimiter = false;
            List<CalcReferenceBase> delimList1 = new List<CalcReferenceBase>();
            delimList1.Add(rowDelim);
            delimList1.Add(colDelim);

            foreach (CalcReferenceBase delimiter in delimList1)
            {
                if (delimiter != null)
                {
                    for (int row = 0; row < delimiter.RowCount; row++)
                    {
                        for (int col = 0; col < delimiter.ColumnCount; col++)
                        {
                            CalcValue value = delimiter.GetCell(row, col);

                            if (value.Type == ValueKind2.Text && "".Equals(value.GetText(calcInfo.Context.SheetContext)))
                            {
                                hasTextDelimiterInDelimiter = true;
                            }

                            //If one of the delimit is error value, 
                            if (value.Type == ValueKind2.Error)
                            {
                                // An error in any delimiter cell wins: the whole sized result is
                                // filled with that error and returned at once, before any text
                                // cell is examined.
                                ArrayHelpers.FillWithError(ref resultMatrix, value.ErrorValue);
                                
                                var errorResult = new CalcRange(calcInfo.Context, true);
                                errorResult.OnArea(resultMatrix);
                                return errorResult;
                            }
                        }
                    }
                }
            }
            
            // This is the shared conversion status. It is reset after the empty-text test so that
            // a leftover code is not taken as a failure of the ignore-empty read.
            CalcError ce = CalcError.None;

            //Return result
            CalcRange list = new CalcRange(calcInfo.Context, true);

            // The delimiter texts are gathered once, outside the cell loop, because the same lists
            // serve every cell.
            string[] vr = this.CollectTexts(rowDelim);
            string[] vc = this.CollectTexts(colDelim);

            for (int row = 0; row < maxRows; row++)
            {
                for (int col = 0; col < maxCols; col++)
                {
                    // An error in the text cell is copied to the same position, and the options
                    // there are never read.
                    CalcValue x = ArrayHelpers.GetCellValue(text, row, col);
                    if (x.Type == ValueKind2.Error)
                    {
                        resultMatrix[row, col] = new CalcValue() { ErrorValue = x.ErrorValue };
                        continue;
                    }

                    string xts = ValueConversion.ToText(x, ref ce, args.Settings, args.Host.Culture);

                    // Empty text also counts as #VALUE!, so an empty input never reaches the
                    // splitter.
                    if (hasTextDelimiterInDelimiter || xts == "")
                    {
                        resultMatrix[row, col] = new CalcValue() { ErrorValue = CalcError.Value };
                        continue;
                    }
                    ce = CalcError.None;

                    // The ignore-empty flag is read at this cell's position, so an array of flags
                    // can vary per cell.
                    bool ignoreEmptyValue = ArrayHelpers.GetBoolean(calcInfo, ignoreEmpty, ref ce, row, col);

                    if (ce != CalcError.None)
                    {
                        resultMatrix[row, col] = new CalcValue() { ErrorValue = ce };
                        continue;
                    }
                    ce = CalcError.None;

                    // MatchMode.None is passed to the reader; only the values 0 and 1 survive the
                    // range check that follows.
                    int matchModeValue = ArrayHelpers.GetInteger(calcInfo, matchMode, ref ce, row, col, ArrayHelpers.MatchMode.None);

                    if (ce != CalcError.None)
                    {
                        resultMatrix[row, col] = new CalcValue() { ErrorValue = ce };
                        continue;
                    }

                    if (matchModeValue != 1 && matchModeValue != 0)
                    {
                        resultMatrix[row, col] = new CalcValue() { ErrorValue = CalcError.Value };
                        continue;
                    }

                    CalcValue y = ArrayHelpers.GetCellValue(padWith, row, col);

                    // lower the input to ignore case
                    if (matchModeValue == 1)
                    {
                        // Mode 1 lowers the input text before splitting.
                        xts = xts.ToLower();
                    }

                    // In the whole-matrix case, the text is one cell and the options are absent or
                    // volatile. The full split then replaces the result matrix, and the break
                    // leaves the column loop.
                    if (text.RowCount == 1 && text.ColumnCount == 1 && (matchMode == null || matchMode.IsVolatile) && (ignoreEmpty == null || ignoreEmpty.IsVolatile) && (padWith == null || padWith.IsVolatile))
                    {
                        resultMatrix = this.SplitToMatrix(xts, vc, vr, ignoreEmptyValue, y, false);
                        break;
                    }

                    // Otherwise, normalResult true makes SplitToMatrix stop at its first piece,
                    // and only [0,0] is kept. For example, text a,b with delimiter , gives the
                    // cell a.
                    var cellMatrix = this.SplitToMatrix(xts, vc, vr, ignoreEmptyValue, y, true);
                    resultMatrix[row, col] = cellMatrix[0, 0];
                    
                }
            }

            list.OnArea(resultMatrix);
            return list;
        }

        /// <summary>
        /// This splits by the row delimiters first, then splits each row piece by the column
        /// delimiters. For example, a,b;c with column delimiter , and row delimiter ; gives the
        /// rows a,b and c. Their pieces [a,b] and [c] fill a 2 by 2 matrix whose last cell holds
        /// padWith.
        /// </summary>
        private CellMatrix SplitToMatrix(string text, string[] colDelim, string[] rowDelim, bool ignoreEmpty, CalcValue padWith, bool normalResult)
        {
            string[] strRow = this.SplitText(text, rowDelim);

            // When there are no column delimiters the result is a single column. Empty row
            // pieces are dropped when ignoreEmpty is set, otherwise they become #VALUE!.
            if (colDelim.Length == 0)
            {
                if (ignoreEmpty)
                {
                    strRow = strRow.Where(a => !string.IsNullOrEmpty(a)).ToArray();
                    if (strRow.Length == 0)
                    {
                        CellMatrix noRows = new CellMatrix(1, 1);
                        noRows[0, 0] = new CalcValue() { ErrorValue = CalcError.Value };
                        return noRows;
                    }
                }
                // Without ignoreEmpty, a;;b gives a three-row column: a, #VALUE!, b. This branch
                // returns the whole column even when normalResult is set, and the caller then
                // keeps [0,0].
                CellMatrix list = new CellMatrix(strRow.Length, 1);
                for (int rr = 0; rr < strRow.Length; rr++)
                {
                    if (string.IsNullOrEmpty(strRow[rr]))
                    {
                        list[rr, 0] = new CalcValue() { ErrorValue = CalcError.Value };
                    }
                    else
                    {
                        list[rr, 0] = new CalcValue() { TextValue = strRow[rr] };
                    }
                }

                return list;
            }

            //Create split list
            var strList = new List<string[]>();

            //Split result
            if (colDelim.Length != 0)
            {
                for (int row = 0; row < strRow.Length; row++)
                {
                    string[] tempRow = this.SplitText(strRow[row], colDelim);
                    if (ignoreEmpty)
                    {
                        tempRow = tempRow.Where(a => !string.IsNullOrEmpty(a)).ToArray();
                    }
                    // Rows left with no pieces after filtering are skipped, so strList can be
                    // shorter than strRow.
                    if (tempRow.Length != 0)
                        strList.Add(tempRow);
                }
            }

            // If every row was removed, as with ;; under ignoreEmpty, the result is a single
            // #VALUE!.
            if (strList.Count == 0)
            {
                CellMatrix noPieces = new CellMatrix(1, 1);
                noPieces[0, 0] = new CalcValue() { ErrorValue = CalcError.Value };
                return noPieces;
            }
            // The widest row sets the column count; shorter rows are padded below.
            var colCount = strList.Max(a => a.Length);

            //convert the string[][] to CellMatrix
            var vm1 = new CellMatrix(strList.Count, colCount);

            for (int row = 0; row < strList.Count; row++)
            {
                int col = 0;
                for (; col < strList[row].Length; col++)
                {
                    // The check uses strList[row], the same row the values come from, so it
                    // stays aligned once empty rows have been dropped.
                    if (strList[row].Length == 1 && string.IsNullOrEmpty(strList[row][0]))
                    {
                        // A row whose only piece is empty gets strRow[row] in its first column
                        // when there were several row pieces, and #VALUE! otherwise.
                        if (strRow.Length > 1 && col == 0)
                        {
                            vm1[row, col] = new CalcValue() { TextValue = strRow[row] };
                        }
                        else
                        {
                            vm1[row, col] = new CalcValue() { ErrorValue = CalcError.Value };
                        }
                        continue;
                    }
                    vm1[row, col] = new CalcValue() { TextValue = strList[row][col] };

                    // The row and column tests always hold inside this loop, so normalResult alone
                    // decides whether to return after the first stored piece.
                    if ((row >= 0 && col >= 0) && normalResult)
                    {
                        return vm1;
                    }
                }

                // Columns past the row's own pieces get padWith, the pad value read for this cell.
                for (; col < colCount; col++)
                {
                    vm1[row, col] = padWith;
                }
            }

            return vm1;
        }

        private string[] SplitText(string text, string[] delimit)
        {
            if (delimit.Length == 0)
            {
                // With no delimiters the whole text is one piece, which is how a missing row or
                // column delimiter is handled.
                return new string[] { text };
            }
            // Empty pieces are kept (true); the callers turn them into #VALUE! or drop them.
            return ArrayHelpers.SplitText(text, delimit, true);
        }

        /// <summary>
        /// Every cell of a delimiter range is turned into text, row by row, so a 1 by 2 range
        /// holding , and ; gives two delimiters. A missing argument gives an empty list, which
        /// SplitText treats as no splitting.
        /// </summary>
        public string[] CollectTexts(CalcReferenceBase range)
        {
            var str = new List<string>();
            if (range == null)
            {
                return new string[0];
            }

            for (int rr = 0; rr < range.RowCount; rr++)
            {
                for (int rc = 0; rc < range.ColumnCount; rc++)
                {
                    CalcError ce = CalcError.None;
                    str.Add(ValueConversion.ToText(range.GetCell(rr, rc), ref ce, range.Context, range.Calc));
                }
            }
            return str.ToArray();
        }
    }

    /// <summary>
    /// TEXTJOIN
    /// </summary>
    internal class TextJoinFunction : TextFunction
    {
        public TextJoinFunction() : base("TEXTJOIN")
        {
            // The fixed operands are the delimiter and the ignore-empty flag; every later argument
            // is a value to join.
            FixedArguments = new OperandList(ArgumentValueFlags.Value, ArgumentValueFlags.Logical);
            VariableArguments = new OperandList(ArgumentValueFlags.Value);
        }

        public override string EvaluateText(EvalContext calcInfo, ArgumentReader args)
        {
            CalcReferenceBase delimiter = args.EvaluateAt(calcInfo, 0);
            bool ignoreReigon = args.GetLogicalAt(calcInfo, 1);
            ArgumentReader textArr = args.SliceFrom(2);

            StringBuilder returnString = new StringBuilder();

            // An error from either of the first two arguments stops evaluation here with empty
            // text.
            if (calcInfo.Error != CalcError.None)
                return string.Empty;

            //store the final delimiter
            List<string> sepList = new List<string>();

            // handle delimiters
            if (delimiter == null)
            {
                //Becomes an empty null string
                sepList.Add(string.Empty);
            }
            else
            {
                // delimiters must be a single cell
                if (delimiter.AreaCount == 0)
                {
                    calcInfo.Error = CalcError.Null;
                    return string.Empty;
                }
                if (delimiter.AreaCount > 1)
                {
                    calcInfo.Error = CalcError.Value;
                    return string.Empty;
                }

                if ((calcInfo.Error = delimiter.GetError(false)) != CalcError.None)
                {
                    return string.Empty;
                }
                //Iterate the diem arrays to found the delimiters
                for (int i = 0; i < delimiter.RowCount; i++)
                {
                    // Delimiter cells are taken in row-major order and then used in rotation, so
                    // delimiters - and + joining a, b and c give a-b+c.
                    for (int j = 0; j < delimiter.ColumnCount; j++)
                    {
                        CalcValue iterValue = delimiter.GetCell(i, j);
                        CalcError ce = calcInfo.Error;
                        sepList.Add(ValueConversion.ToText(iterValue, ref ce, args.Settings, args.Host.Culture));
                        calcInfo.Error = ce;
                    }
                }
            }

            if (calcInfo.Error != CalcError.None)
                return string.Empty;

            //Start to concat the text
            //Set current delimiter index = 0
            int sepIndex = 0;

            //Iterate the arr to concat the text
            for (int a = 0; a < textArr.Count; a++)
            {
                // Each value argument must be exactly one area; anything else makes the whole
                // result #VALUE!.
                CalcReferenceBase arr = textArr.EvaluateAt(calcInfo, a);

                if (arr != null)
                {
                    if (arr.AreaCount != 1)
                    {
                        calcInfo.Error = CalcError.Value;
                        return string.Empty;
                    }
                    
                    arr.Reset();

                    for (int i = 0; i < arr.RowCount; i++)
                    {
                        for (int j = 0; j < arr.ColumnCount; j++)
                        {
                            CalcValue value = arr.GetCell(i, j);
                            CalcError ce = calcInfo.Error;
                            string v = ValueConversion.ToText(value, ref ce, args.Settings, args.Host.Culture);
                            calcInfo.Error = ce;
                            // A skipped empty value uses up no delimiter, so the rotation
                            // continues with the next value that is kept.
                            if (string.IsNullOrEmpty(v) && ignoreReigon)
                            {
                                continue;
                            }
                            else
                            {
                                returnString.Append(v);
                                // Every kept value is followed by the next delimiter; the extra
                                // delimiter after the last value is removed after the loop.
                                returnString.Append(sepList[sepIndex]);
                                sepIndex++;
                                if (sepIndex == sepList.Count)
                                {
                                    sepIndex = 0;
                                }
                            }
                        }
                    }
                }
            }

            //Truncate the final delimtei
            if (sepIndex == 0)
            {
                // When sepIndex is 0 the index has just wrapped, so the last delimiter used was
                // the final list entry. In the a, b, c example sepIndex ends at 1, and the - at
                // index 0 is trimmed.
                int lastLength = sepList[sepList.Count - 1].Length;

                if (returnString.Length >= lastLength)
                {
                    returnString.Length -= lastLength;
                }
                else
                {
                    // When nothing was appended and the delimiter is not empty, the builder is
                    // shorter than the delimiter and is simply emptied.
                    returnString.Length = 0;
                }
            }
            else
            {
                int lastLength = sepList[sepIndex - 1].Length;

                if (returnString.Length >= lastLength)
                {
                    returnString.Length -= lastLength;
                }
                else
                {
                    returnString.Length = 0;
                }
            }

            //Return result
            return returnString.ToString();
        }
    }
}
