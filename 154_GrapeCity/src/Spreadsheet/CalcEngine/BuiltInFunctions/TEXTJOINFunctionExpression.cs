/*
 * Evaluates the spreadsheet TEXTJOIN function. The first argument supplies one or more delimiters,
 * the second a flag for skipping empty items, and each later argument supplies items to join.
 * EvaluateCore and EvaluateRebuild both go through EvaluateCoreInternal into TEXTJOIN. TEXTJOIN
 * evaluates the arguments in order into one shared result Value, builds the delimiter list with
 * GettListOfString, and then sends each item argument by value type to TextJoinReference,
 * TextJoinArray or inline appending. Each appended item is followed by a delimiter taken in turn
 * from the list, and the final trailing delimiter is trimmed once all arguments are done.
 * EvaluateAsMultiCellsCore is a separate path that joins values already stored in the context's
 * value slots.
 */
using GrapeCity.CalcEngine;
using System;
using System.Diagnostics;
using System.Text;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Expression node for TEXTJOIN. Argument 0 is the delimiter source, argument 1 is the
    /// ignore-empty flag, and arguments 2 onward are the items; _arguments and ExpressionCount used
    /// throughout are inherited from the base class.
    /// </summary>
    sealed class TEXTJOINFunctionExpression : MultiArgumentsFunctionExpression
    {
        #region C'tor
        /// <summary>
        /// Adds no state of its own; the function and the argument expressions are handed to the
        /// base class, which stores them for the evaluation methods below.
        /// </summary>
        public TEXTJOINFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }
        #endregion

        #region Implicit Intersection
        /// <summary>
        /// TextJoin cannot receive array implicit intersection.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            // Returns false for every argument position and every result index, so no argument of
            // TEXTJOIN takes a single cell out of an array result.
            return false;
        }

        /// <summary>
        /// Only second argument can receive intersection operator.
        /// therefore check the expression should be intersected or not
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // Only index 1, the ignore-empty flag, may be wrapped, and only when the base rule
            // also agrees. The delimiter and the item arguments are never wrapped, so ranges
            // passed there keep all their cells.
            return expressionIndex==1 && base.ShouldWrapBySingleFunction(expressionIndex);
        }

        /// <summary>
        /// The first argument does not receive implicit intersection.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            // Index 0 is excluded outright so a range used as the delimiter keeps every cell and
            // can become a list of several delimiters; every other index follows the base rule.
            return expressionIndex!=0 && base.IsAppliedImplicitIntersection(expressionIndex);

        }

        /// <summary>
        /// Implicit Intersect at [TEXTJOIN] [Delimiter] but can spill TEXTJOIN[Delimiter] when recieve Array
        /// For Example whith TEXTJOIN(C11,H12:H17),C11 will implicit intersect
        /// But if H12:H17 is array formula that can return spill array, H12:H17 will be SpilledArray
        /// when export XML "Cm" is added
        /// # if recieve Reference, there is no implicit intersect
        /// # if recieve normal formula, dose not create SpilledArray
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            // The loop starts at 1, so the delimiter argument alone never makes the formula export
            // as an array; the first later argument that reports array export is enough to return
            // true.
            for (int i = 1; i < this.ExpressionCount; ++i)
            {
                if (this._arguments[i].ShouldExportAsArray(contextRow, contextColumn))
                {
                    return true;
                }
            }
            return false;

        }
        #endregion

        /// <summary>
        /// Always false, so no explicit intersection operator is reported as added for this
        /// function.
        /// </summary>
        protected internal override bool IsImplicitIntersectionOperatorAdded() { return false; }

        #region Evaluate
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // allowSpilling is not used: TEXTJOIN always produces one string, and the arguments
            // are evaluated with EvaluateCore because rebuild is false.
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // Same path as EvaluateCore, except that rebuild is true, so every argument is
            // evaluated through EvaluateRebuild instead.
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// Joins arguments that the context has already evaluated into consecutive slots starting
        /// at startIndex: the delimiter, then the flag, then the items. A delimiter is placed
        /// between items rather than after each one, so no trailing trim is needed.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // The delimiter slot is read as a single text, so on this path a multi-cell delimiter
            // is not split into a rotating list.
            string delimiter = ((PrimitiveValue)context.GetValue(startIndex)).GetText(context, true);

            // The flag is read as a logical value, so numbers and texts are converted by
            // GetLogical using the context's rules.
            bool ignoreEmpty = ((PrimitiveValue)context.GetValue(startIndex+1)).GetLogical(context, true);

            Value[] values = context.Values;
            // The context's shared builder is used rather than a cached one; it is emptied after
            // the result is read so the next user finds it empty.
            StringBuilder sb = context._stringBuilder;
            // hasText records that an item, even an empty one, is already in place, so the next
            // item is preceded by a delimiter. For example, items "a", "", "b" with a comma and
            // ignoreEmpty false give "a,,b".
            bool hasText = false;
            // Items occupy the slots from startIndex + 2 up to startIndex + ExpressionCount, one
            // slot per argument expression.
            int endIndex = startIndex + ExpressionCount;
            for (int i = startIndex + 2; i < endIndex; ++i)
            {
                string text;
                switch (((PrimitiveValue)values[i])._valueType)
                {
                    // A blank item is dropped when ignoring empties; otherwise it still counts as
                    // an item and only contributes a separating delimiter.
                    case ValueType.EmptyText:
                        if (ignoreEmpty)
                            continue;
                        // The first item sets hasText instead of writing a delimiter, which keeps
                        // a delimiter from appearing before the first item.
                        if (hasText)
                            sb.Append(delimiter);
                        else
                            hasText = true;
                        continue;

                    // String values are read straight from the stored text, and every other type
                    // is formatted through GetText.
                    case ValueType.String:
                        text = ((PrimitiveValue)values[i])._text;
                        break;

                    default:
                        text = ((PrimitiveValue)values[i]).GetText(context, true);
                        break;
                }

                // A value whose text comes out empty follows the same rule as a blank: it is
                // skipped when ignoring, or else it counts as an empty item.
                if (string.IsNullOrEmpty(text))
                {
                    if (!ignoreEmpty)
                    {
                        if (hasText)
                            sb.Append(delimiter);
                        else
                            hasText = true;
                    }
                }
                else
                {
                    // Non-empty text is preceded by the delimiter unless it is the first item
                    // placed.
                    if (hasText)
                        sb.Append(delimiter);
                    else
                        hasText = true;
                    sb.Append(text);
                }
            }
            // The joined text becomes the result before the shared builder is cleared for reuse.
            result.SetValue(sb.ToString());
            sb.Length=0;
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The flag is captured before any argument is evaluated, because evaluating the
            // arguments of an array formula can change the context's single-cell state.
            bool isSingleCellEvaluatingRequested = context.RequestSingleCellEvaluating();

            // Use a variable because when context._isCalculatingSingleCellFormula true
            // the Evaluate Core function changes to IsCalculatingCellFormula and continues evaluate
            //
            // the function changes the value already calculated in that function,
            // therefore assign the value according to the value set in function below.
            ((PrimitiveValue)result).SetValue(TEXTJOIN(context, result, _arguments, rebuild));

            // when TEXTJOIN function calculate the array formula at first time
            // during the _arguments[x].EvaluateCore, context._isCalculatingSingleCellFormula changed to true
            // after EvaluateCore is done, re-assign the variable for original Formula
            if (context.IsCalculatingArrayFormula)
            {
                // Restoring the saved flag after an array formula evaluation returns the context
                // to the state the enclosing formula expects.
                context._isCalculatingSingleCellFormula = isSingleCellEvaluatingRequested;
            }
        }

        /// <summary>
        /// Main Text Join function
        /// </summary>
        private string TEXTJOIN(EvaluationContext context,Value result, Expression[] _arguments, bool rebuild)
        {
            // The builder comes from a cache, and each return path below hands it back exactly
            // once, through either Release or GetStringAndRelease.
            StringBuilder textJointem = StringBuilderCache.Acquire();

            // A scratch Value slot receives the ignore-empty flag. Each return path calls
            // DeallocValue once to free it, including the error exits inside the item loop.
            Value is_empty_blank= context.AllocValue();

            //have to evaluate all the parameters before
            if (rebuild)
            {
                // result serves as scratch space: it first holds the delimiter argument, then each
                // item argument in turn, and finally the joined string set by
                // EvaluateCoreInternal.
                _arguments[0].EvaluateRebuild(context, result);
                _arguments[1].EvaluateRebuild(context, is_empty_blank);

            }
            else
            {
                _arguments[0].EvaluateCore(context, result, true);
                _arguments[1].EvaluateCore(context, is_empty_blank, true);
            }

            // The flag is converted with GetLogical, so for example a nonzero number counts as
            // true under the context's conversion rules.
            bool ignore_empty = ((PrimitiveValue)is_empty_blank).GetLogical(context,true);

            //get string from reference or arrayValue or others
            DynamicArray<string> listOfDelimiter;
            // The delimiter list is built from whatever argument 0 evaluated to. An error or spill
            // result sets context.Error, which stops the item loop from running.
            GettListOfString(result, context, out listOfDelimiter);

            int indexOfDelimiter = 0;
            // if result is empty after evaluating, list of delimiter is empty
            // add empty string to list
            if (listOfDelimiter._size == 0)
            {
                // An empty list gets one "" entry, so a blank delimiter joins the items with
                // nothing between them and delimiterInner[0] always exists for the indexing below.
                listOfDelimiter.Add("");
            }
            // The size and the backing array are cached, and delimiter indexes wrap at
            // sizeOfdelimiter rather than at the array's length.
            int sizeOfdelimiter = listOfDelimiter._size;
            string[] delimiterInner = listOfDelimiter._innerArray;

            // In this spot, joining text at result's(string) memebers.

            // start at 2 that is a string in memebr(the first member after empty_is_blank)
            // End at ExpressionCount that is the adress of Ref before release
            // this is from for _argument

            if (context.Error == 0)
            {


                // Each item argument is evaluated only when it is reached, so an error in an
                // earlier argument stops the rest from being evaluated at all.
                for (int i = 2; i < _arguments.Length; ++i)
                {


                    if (rebuild)
                    {
                        _arguments[i].EvaluateRebuild(context, result);
                    }
                    else
                    {
                        _arguments[i].EvaluateCore(context, result, true);
                    }

                    // A calculation error raised while evaluating the argument aborts at once with
                    // an empty string, after the builder and the scratch slot are freed.
                    if (context._calcError != 0)
                    {
                        StringBuilderCache.Release(textJointem);
                        context.DeallocValue();
                        return "";
                    }



                    // Dispatches on the kind of value the argument produced, because references,
                    // arrays and spilled arrays hold many cells while the other kinds hold one
                    // item.
                    switch (((PrimitiveValue)result)._valueType)
                    {
                        #region Error
                        // An error value in any item makes the whole function take that error; the
                        // text built so far is discarded.
                        case ValueType.Error:
                            StringBuilderCache.Release(textJointem);
                            context.Error = ((PrimitiveValue)result)._error;
                            context.DeallocValue();
                            return "";
                        #endregion

                        #region cell or cellrange Reference
                        // A single cell or a rectangular range is read from the sheet the
                        // reference points to, falling back to the context's sheet when the
                        // reference carries none.
                        case ValueType.Reference:
                        case ValueType.RangeReference:
                            {
                                WorksheetBase refWorksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                                RangeReference reference = result.GetAccessibleReference(context);
                                TextJoinReference(context, refWorksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ignore_empty, listOfDelimiter, ref indexOfDelimiter, textJointem);
                                break;
                            }
                        // Each area of a multi-area reference is joined in order, and
                        // indexOfDelimiter is shared between them so delimiter rotation carries on
                        // across areas.
                        case ValueType.MultiReference:
                            {
                                WorksheetBase refWorksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                                for (int i1 = 0, l1 = result.ReferenceCount; i1 < l1; i1++)
                                {
                                    RangeReference reference = result.GetAccessibleMultiReference(context, i1);
                                    TextJoinReference(context, refWorksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ignore_empty, listOfDelimiter, ref indexOfDelimiter, textJointem);
                                }
                                break;
                            }
                        #endregion

                        #region array memebers
                        // The flag is inverted because TextJoinArray takes an accept-empty switch
                        // rather than an ignore-empty one.
                        case ValueType.ValuesArray:
                            {
                                TextJoinArray(context, result.GetValuesArray(), !ignore_empty, listOfDelimiter, ref indexOfDelimiter, ref textJointem);
                                break;
                            }
                        #endregion

                        #region spilled spilledarray
                        // A spilled array that cannot be resolved ends the function with the Ref
                        // error and an empty string.
                        case ValueType.SpilledArrayError:
                            {

                                StringBuilderCache.Release(textJointem);
                                context.Error = CalcError.Ref;
                                context.DeallocValue();
                                return "";
                            }
                        // For each sheet index in the 3D span, every range stored in
                        // _rangeReferences is joined from that sheet, so a spilled result spanning
                        // sheets contributes each sheet's cells in sheet order.
                        case ValueType.SpilledArray:
                            {
                                for (int index = result.Start3DReferenceIndex; index <= result.End3DReferenceIndex; index += 1)
                                {
                                    WorksheetBase refWorksheet_SpilledArray = (WorksheetBase)context.GetReferenceSource(index);
                                    var ref_SpilledArray = result._rangeReferences;
                                    for (int i1 = 0, l1 = result.ReferenceCount; i1 < l1; i1++)
                                    {
                                        TextJoinReference(context, refWorksheet_SpilledArray, ref_SpilledArray[i1].Row, ref_SpilledArray[i1].Column, ref_SpilledArray[i1].Row2, ref_SpilledArray[i1].Column2, ignore_empty, listOfDelimiter, ref indexOfDelimiter, textJointem);
                                    }
                                }
                                break;
                            }
                        #endregion

                        #region Empty
                        // A blank item is skipped entirely when ignoring empties. Otherwise it
                        // adds only a delimiter, which keeps an empty slot between its neighbours.
                        // Here continue moves on to the next argument.
                        case ValueType.EmptyText:
                            if (ignore_empty)
                                continue;
                            // Delimiters follow items rather than preceding them. The trailing one
                            // is trimmed after the loop.
                            textJointem.Append(delimiterInner[indexOfDelimiter]);
                            indexOfDelimiter++;
                            if (indexOfDelimiter == sizeOfdelimiter)
                            {
                                indexOfDelimiter = 0;

                            }
                            continue;
                        #endregion

                        #region not Emptytext but empty string, others
                        // Numbers, logicals, dates and other single values are all handled as one
                        // text item.
                        default:
                            {
                                string text;

                                // Text values are used as stored. Other types go through GetText,
                                // so they are formatted according to the context.
                                switch (((PrimitiveValue)result)._valueType)
                                {
                                    case ValueType.String:
                                        text = ((PrimitiveValue)result)._text;
                                        break;

                                    default:
                                        text = ((PrimitiveValue)result).GetText(context, true);
                                        break;
                                }

                                // Empty text is skipped when ignoring empties. Otherwise it falls
                                // through and contributes only a delimiter, like a blank.
                                if (string.IsNullOrEmpty(text))
                                {
                                    if (ignore_empty)
                                    {
                                        continue;
                                    } 
                                }
                                else
                                    textJointem.Append(text);

                                // The delimiter after each item rotates through the list. With
                                // delimiters "-" and "+" and items a, b, c the builder holds
                                // "a-b+c-", and indexOfDelimiter ends at 1.
                                textJointem.Append(delimiterInner[indexOfDelimiter]);
                                indexOfDelimiter++;
                                if (indexOfDelimiter == sizeOfdelimiter)
                                {
                                    indexOfDelimiter = 0;
                                }

                                break;
                            }
                        #endregion
                    }
                }
            }



            // The scratch slot is freed before the result is decided, so the slot is released on
            // both the success path and the empty path.
            context.DeallocValue();
            // Errors that TextJoinArray, TextJoinReference or the delimiter setup recorded in
            // context.Error are caught here. With any error set, the built text is dropped and an
            // empty string is returned.
            if(context.Error==0)
            {
                int l = textJointem.Length;
                // Nothing appended means every item was skipped or absent, and the result is an
                // empty string.
                if (l != 0)
                {
                    // Steps back to the delimiter that was appended last, wrapping from 0 to the
                    // end of the list. In the "a-b+c-" example the index goes from 1 to 0, and one
                    // character of "-" is removed to give "a-b+c".
                    if (indexOfDelimiter != 0)
                        indexOfDelimiter--;
                    else
                        indexOfDelimiter = sizeOfdelimiter - 1;

                    // Only the last delimiter's length is removed, which is correct because each
                    // path here appends a delimiter after each item. The reference fast path never
                    // advances the index, so with its single delimiter the index stays 0 and this
                    // lands on entry 0.
                    int d = delimiterInner[indexOfDelimiter].Length;
                    textJointem.Remove(l - d, d);
                    return StringBuilderCache.GetStringAndRelease(textJointem); 
                }
            }

            StringBuilderCache.Release(textJointem);
            return "";
        }

        /// <summary>
        /// Turns the evaluated delimiter argument into a list of delimiter strings: one per
        /// non-empty value for references and arrays, one for a plain value, none for a blank.
        /// </summary>
        private void GettListOfString(Value result, EvaluationContext context, out DynamicArray<string> listString)
        {
            switch (((PrimitiveValue)result)._valueType)
            {
                #region error
                // An error delimiter gives an empty list and records the error, so TEXTJOIN skips
                // the items and returns an empty string.
                case ValueType.Error:
                    {
                        listString = new DynamicArray<string>(0);
                        context.Error = ((PrimitiveValue)result)._error;
                        return;
                    }
                #endregion

                #region cell or cellrange Reference
                // A cell or range delimiter is read cell by cell from its sheet, so a range such
                // as three cells holding "-", "+", "*" gives a three-entry rotating list.
                case ValueType.Reference:
                case ValueType.RangeReference:
                    {
                        WorksheetBase refWorksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                        RangeReference reference = result.GetAccessibleReference(context);
                        GetListofStringinReference(context, refWorksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, out listString);
                        return;
                    }
                #endregion

                #region array memebers
                // An array constant delimiter gives one entry per non-blank element.
                case ValueType.ValuesArray:
                    {
                       
                        GetListOfStringInArray(context, result.GetValuesArray(), out listString);
                        return;
                    }
                #endregion

                #region missingchecop
                // Spilled array delimiters are not supported: both spill kinds give an empty list
                // and the Ref error.
                case ValueType.SpilledArrayError:
                    {
                        listString = new DynamicArray<string>(0);
                        context.Error = CalcError.Ref;
                        break;
                    }

                case ValueType.SpilledArray:
                    {
                        listString = new DynamicArray<string>(0);
                        context.Error = CalcError.Ref;
                        break;
                    }
                #endregion
                // A blank delimiter gives an empty list, which TEXTJOIN turns into a single ""
                // entry.
                case ValueType.EmptyText:
                    {
                        listString = new DynamicArray<string>(0);
                        return;
                    }
                // Any other single value becomes one delimiter through GetText, so for example a
                // number delimiter joins the items with its formatted text.
                default:
                    {
                        listString = new DynamicArray<string>(1);
                        listString.Add(((PrimitiveValue)result).GetText(context, true));
                        return;
                    }

            }
        }

        /// <summary>
        /// Collects delimiter strings from a sheet range by walking storage blocks: all blocks of
        /// one column from top to bottom, then the next non-empty column. The list is therefore in
        /// column-major order. Blank cells and empty strings add nothing. An error cell stops the
        /// walk and sets context.Error, leaving the entries gathered so far.
        /// </summary>
        private void GetListofStringinReference(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, out DynamicArray<string> listString)
        {
            listString = new DynamicArray<string>(1);
            ColumnDataJumper jumper = new ColumnDataJumper();
            ColumnData columnData = jumper.Init(worksheet, column, column2, row, row2, false, true);
            while (columnData != null)
            {
                while (jumper.MoveNextBlock())
                {
                    switch (jumper.DataType)
                    {
                        case ColumnData.DataType.Formula:
                            {
                                #region Reference formula
                                // A formula block's results sit in the formula heap from
                                // ArrayIndex onward, and r tracks the sheet row of each entry,
                                // which the calculation call needs.
                                FormulaData[] fd = columnData._formulaDataHeap.Values;
                                int end = jumper.ArrayIndex + jumper.Length;
                                SpreadEvaluationContext evaluationContextSpread = (SpreadEvaluationContext)context;
                                for (int i = jumper.ArrayIndex, r = jumper.RowIndex; i < end; i++, r++)
                                {
                                    // Each formula is calculated before its value is read. A
                                    // return of 1 while circular references are being detected
                                    // either stops the walk, when a calc error is already set, or
                                    // marks a circular reference and keeps reading. A return of 2
                                    // stops the walk.
                                    switch (fd[i].EnsureCalculated(evaluationContextSpread, columnData, r))
                                    {
                                        case 1:
                                            if (context._detectingCircularReferences)
                                            {
                                                if (context._calcError != 0)
                                                {
                                                    if (jumper._isUsedDataBinding)
                                                    {
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    }
                                                    return;
                                                }

                                                context._circularDetected = true;
                                            }
                                            break;
                                        case 2:
                                            if (jumper._isUsedDataBinding)
                                            {
                                                jumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return;
                                    }
                                    // Only the formula result types listed below add a delimiter;
                                    // any other result type adds nothing.
                                    switch (fd[i]._valueType)
                                    {
                             
                                        // A formula error ends the walk and becomes the function's
                                        // error.
                                        case FormulaData.ValueType.Error:
                                            context.Error = fd[i].Error;
                                            if (jumper._isUsedDataBinding)
                                            {
                                                jumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return;

                                        case FormulaData.ValueType.Number:
                                            //for case: the result is number, try to convert to string for added in List
                                            listString.Add(fd[i].Value.ToString());
                                            break;

                                        case FormulaData.ValueType.Zero:
                                            // The Zero result type is written as "0" directly.
                                            listString.Add("0");
                                            break;

                                        case FormulaData.ValueType.Text:
                                            // for Normal, the TextValue will be string for added in List
                                            listString.Add(fd[i].TextValue);
                                            break;
                                        case FormulaData.ValueType.Logical:
                                            //for case: the result is logical(True and False), try to convert to string for added in List
                                            if (fd[i].Boolean)
                                            {
                                                // Logical results are written with the built-in TRUE
                                                // and FALSE texts, which match how logicals appear
                                                // in the joined output.
                                                listString.Add(BuiltInDatas.TRUE);
                                            }
                                            else
                                            {
                                                listString.Add(BuiltInDatas.FALSE);
                                            }
                                            break;
                                    }
                                }
                                #endregion
                                break;
                            }
                        case ColumnData.DataType.Error:
                            #region Reference error
                            {
                                // An error block stores its error codes in the byte heap. The code
                                // at the block's first index becomes the function's error, and the
                                // walk ends.
                                context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
                                if (jumper._isUsedDataBinding)
                                {
                                    jumper.ColumnData.ReleaseInternedStrings();
                                }
                                return;
                            }
                        #endregion

                        #region Blocktype number
                        case ColumnData.DataType.SByte:
                        case ColumnData.DataType.Byte:
                        case ColumnData.DataType.Int16:
                        case ColumnData.DataType.UInt16:
                        case ColumnData.DataType.Int32:
                        case ColumnData.DataType.UInt32:
                        case ColumnData.DataType.Int64:
                        case ColumnData.DataType.UInt64:
                        case ColumnData.DataType.Single:
                        case ColumnData.DataType.Double:
                        case ColumnData.DataType.Decimal:
                        case ColumnData.DataType.DateTime:
                        case ColumnData.DataType.TimeSpan:
                            {
                                // All numeric, date and time span blocks are converted by
                                // GetListStringinNumber. A true return means an error or stop
                                // condition, so the walk ends here too.
                                if(GetListStringinNumber(context, ref jumper, ref listString))
                                {
                                    if (jumper._isUsedDataBinding)
                                    {
                                        jumper.ColumnData.ReleaseInternedStrings();
                                    }
                                    return;
                                }
                                break;
                            }
                        #endregion

                        #region String
                        case ColumnData.DataType.String:
                            {
                                int end = jumper.ArrayIndex + jumper.Length;
                                // String cells store indices into the workbook's shared string
                                // table. An index is resolved per cell, and empty strings are
                                // skipped so they never become a delimiter.
                                var strings = jumper.ColumnData._worksheet._workbook._sharedStrings._stringStorage;
                                int[] indices = columnData._intHeap.Values;
                                for (int i = jumper.ArrayIndex, r = jumper.RowIndex; i < end; i++, r++)
                                {

                                    var str = strings.Get(indices[i]);
                                    if (str != "")
                                    {
                                        listString.Add(str);
                                    }
                                }
                                break;
                            }
                        #endregion

                        #region Blocktype Boolean
                        // Boolean cells are stored one byte each, and any nonzero byte counts as
                        // TRUE.
                        case ColumnData.DataType.Boolean:
                            {
                                byte[] bytes = columnData._byteHeap.Values;

                                for (int i = jumper.ArrayIndex, end = i + jumper.Length; i < end; i++)
                                {
                                    if (bytes[i] != 0)
                                    {
                                        listString.Add(BuiltInDatas.TRUE);
                                    }
                                    else
                                    {
                                        listString.Add(BuiltInDatas.FALSE);
                                    }

                                }
                                break;
                            }
                        #endregion
                    }
                }
                // The walk ends when no further non-empty column exists within the range, which is
                // when the jumper returns null.
                columnData = jumper.MoveNextNonEmptyColumn();
            }
        }

        /// <summary>
        /// Appends the text of each value in the jumper's current numeric, date, time span or
        /// formula block to the delimiter list. Each value is converted to a double and formatted
        /// by the context. It returns true only when a formula block hits a stop result or an
        /// error.
        /// </summary>
        private bool GetListStringinNumber(EvaluationContext context, ref ColumnDataJumper jumper, ref DynamicArray<string> listString)
        {
            ColumnData columnData = jumper.ColumnData;
            ColumnData.DataEntry[] entries = columnData._dataBlock.Values;
            int start = jumper.ArrayIndex;
            int end = start + jumper.Length;
            // The data type is read from the block's data entry, which decides which typed heap
            // the values come from.
            ColumnData.DataType dataType = entries[jumper.EntryIndex].DataType;
            switch (dataType)
            {
                #region GetTextInt
                // Signed bytes share the byte heap, and the cast reinterprets the stored bits: a
                // stored 255 reads as -1.
                case ColumnData.DataType.SByte:
                    {
                        byte[] bytes = columnData._byteHeap.Values;
                        // The first element is appended before the loop with start++, and the loop
                        // appends the rest. Together they cover every index from ArrayIndex to end
                        // - 1.
                        listString.Add(context.ConvertToString((double)(sbyte)bytes[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)(sbyte)bytes[start]));
                        }
                        break;
                    }
                case ColumnData.DataType.Byte:
                    {
                        byte[] bytes = columnData._byteHeap.Values;

                        listString.Add(context.ConvertToString((double)bytes[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)bytes[start]));
                        }
                        break;
                    }
                case ColumnData.DataType.Int16:
                    {
                        short[] intArray = columnData._shortHeap.Values;
                        listString.Add(context.ConvertToString((double)intArray[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)intArray[start]));
                        }
                        break;
                    }
                // Unsigned 16-bit values share the short heap, and the ushort cast reinterprets
                // the bits: a stored -1 reads as 65535.
                case ColumnData.DataType.UInt16:
                    {
                        short[] intArray = columnData._shortHeap.Values;
                        listString.Add(context.ConvertToString((double)(ushort)intArray[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)(ushort)intArray[start]));
                        }
                        break;
                    }
                case ColumnData.DataType.Int32:
                    {
                        int[] intArray = columnData._intHeap.Values;
                        listString.Add(context.ConvertToString((double)intArray[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)intArray[start]));
                        }
                        break;
                    }
                // Unsigned 32-bit values share the int heap, and the uint cast reinterprets the
                // bits: a stored -1 reads as 4294967295.
                case ColumnData.DataType.UInt32:
                    {
                        int[] intArray = columnData._intHeap.Values;
                        listString.Add(context.ConvertToString((double)(uint)intArray[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)(uint)intArray[start]));
                        }
                        break;
                    }
                case ColumnData.DataType.Int64:
                    {
                        long[] intArray = jumper.GetInt64Array();
                        listString.Add(context.ConvertToString((double)intArray[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)intArray[start]));
                        }
                        break;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        // Unsigned 64-bit values come from the jumper's own accessor. Converting
                        // them to double can round values above 2^53.
                        ulong[] intArray = jumper.GetUInt64Array();
                        listString.Add(context.ConvertToString((double)intArray[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)intArray[start]));
                        }
                        break;
                    }
                #endregion

                #region GetTextFloat
                case ColumnData.DataType.Single:
                    {
                        float[] floatArray = jumper.GetFloatArray();

                        listString.Add(context.ConvertToString((double)floatArray[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)floatArray[start]));
                        }
                        break;
                    }
                case ColumnData.DataType.Double:
                    {
                        double[] doubleArray = columnData._doubleHeap.Values;

                        listString.Add(context.ConvertToString(doubleArray[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString(doubleArray[start]));
                        }
                        break;
                    }
                // Decimal values are converted to double before formatting, so digits beyond
                // double precision are lost.
                case ColumnData.DataType.Decimal:
                    {
                        decimal[] decimalArray = columnData._decimalHeap.Values;
                        listString.Add(context.ConvertToString((double)decimalArray[start++]));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString((double)decimalArray[start]));
                        }
                        break;
                    }
                #endregion

                #region GetTextDate
                // Dates are stored in DateTime binary form. Each one is converted to a serial
                // number under the 1904-date and compatibility settings, so the delimiter is the
                // date's number, not a formatted date.
                case ColumnData.DataType.DateTime:
                    {
                        Debug.Assert(columnData._worksheet != null);
                        bool isDateTimeCompatible = context.ExcelDateTimeCompatible;
                        bool date1904 = context._date1904;

                        long[] datetimeArray = jumper.GetInt64Array();
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString(CalcHelper.ToNumber(DateTime.FromBinary(datetimeArray[start]), date1904, isDateTimeCompatible)));
                        }
                        break;
                    }
                #endregion

                #region GetTextFormula
                // For a formula block, each cell is calculated first, with r advancing one row per
                // element. Only Number results become delimiters; Error stops the walk, and other
                // result types are skipped.
                case ColumnData.DataType.Formula:
                    {
                        FormulaData[] fd = columnData._formulaDataHeap.Values;
                        int r = jumper.RowIndex;
                        SpreadEvaluationContext evalutaionContextSpread = (SpreadEvaluationContext)context;
                        for (; start < end; start++)
                        {
                            ref FormulaData t = ref fd[start];
                            switch (t.EnsureCalculated(evalutaionContextSpread, columnData, r++))
                            {
                                case 1:
                                    if (context._detectingCircularReferences)
                                    {
                                        context._circularDetected = true;
                                    }
                                    break;
                                case 2:
                                    return true;
                            }

                            switch (fd[start]._valueType)
                            {

                                case FormulaData.ValueType.Number:
                                    listString.Add(context.ConvertToString(fd[start].Value));
                                    break;
                                case FormulaData.ValueType.Error:
                                    context.Error = fd[start].Error;
                                    return true;
                            }
                        }
                        break;
                    }
                #endregion

                #region TimeSpan
                // Time spans are stored as 64-bit values and turned into a number by
                // SpreadsheetHelper before formatting.
                case ColumnData.DataType.TimeSpan:
                    {
                        long[] timespanArray = jumper.GetInt64Array();

                        listString.Add(context.ConvertToString(SpreadsheetHelper.ToTimeSpanNumber(timespanArray[start++])));
                        for (; start < end; start++)
                        {
                            listString.Add(context.ConvertToString(SpreadsheetHelper.ToTimeSpanNumber(timespanArray[start])));
                        }
                        break;
                    }
                    #endregion

            }
            // False tells the caller to keep walking blocks.
            return false;
        }

        /// <summary>
        /// Builds the delimiter list from an array constant in storage order over rows times
        /// columns. Blank elements are skipped, and the first error element sets context.Error and
        /// stops, leaving a partial list.
        /// </summary>
        private void GetListOfStringInArray(EvaluationContext context, ArrayConstants valuesArray,out DynamicArray<string> listString)
        {
            CellValue[] values = valuesArray.GetArrayItems();
            int count = valuesArray._rowCount * valuesArray._columnCount;
            listString = new DynamicArray<string>(count);
            for (var i = 0; i < count; i += 1)
            {
                switch (values[i]._valueType)
                {
                    case ValueType.EmptyText:
                        break;
                    case ValueType.Error:
                        context.Error = values[i]._error;
                        return;
                    default:
                        listString.Add(values[i].GetText(context));
                        break;
                }
            }
        }

        /// <summary>
        /// Appends each element of an array constant followed by a rotating delimiter. acceptEmpty
        /// is the inverse of ignore-empty. An error element records the error and returns; TEXTJOIN
        /// then discards the text.
        /// </summary>
        private void TextJoinArray(EvaluationContext context, ArrayConstants valuesArray, bool acceptEmpty, DynamicArray<string> listOfDelimiter, ref int indexOfDelimiter, ref StringBuilder textJointem)
        {  
            // The list size bounds the rotation, so indexOfDelimiter always wraps back to 0 before
            // it goes past the valid entries.
            int sizeOfdelimiter = listOfDelimiter._size;
            string[] delimiterInner = listOfDelimiter._innerArray;
            CellValue[] values = valuesArray.GetArrayItems();
            int count = valuesArray._rowCount * valuesArray._columnCount;
            for (var i = 0; i < count; i += 1)
            {
                string addingStr;
                switch (values[i]._valueType)
                {
                    // A blank element adds only a delimiter when empties are accepted, so an array
                    // {"a","",b} with "," gives "a,,b," before the final trim.
                    case ValueType.EmptyText:
                        if (acceptEmpty == false)
                            continue;
                        textJointem.Append(delimiterInner[indexOfDelimiter]);
                        indexOfDelimiter++;
                        if (indexOfDelimiter == sizeOfdelimiter)
                        {
                            indexOfDelimiter = 0;
                        }
                        continue;
                    case ValueType.Error:
                        context.Error = values[i]._error;
                        return;
                    default:
                        // Non-blank elements are formatted through GetText, so numbers and
                        // logicals join as their display text.
                        addingStr = values[i].GetText(context);
                        break;
                }

                // Text that comes out empty is skipped only when empties are not accepted;
                // otherwise it adds an empty item plus its delimiter.
                if (acceptEmpty == false && string.IsNullOrEmpty(addingStr))
                {
                    continue;
                }
                textJointem.Append(addingStr);
                textJointem.Append(delimiterInner[indexOfDelimiter]);
                indexOfDelimiter++;
                if (indexOfDelimiter == sizeOfdelimiter)
                {
                    indexOfDelimiter = 0;
                }
                
            }
        }

        /// <summary>
        /// Appends every cell of a rectangular sheet range in row-major order, with a delimiter
        /// after each appended item. A fast path handles a single delimiter and a limited number of
        /// rows; a slower path reads cell by cell and rotates several delimiters. It returns true
        /// when it stopped early on an error or a stop result.
        /// </summary>
        private bool TextJoinReference(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, bool ignoreEmpty, DynamicArray<string> listOfDelimiter, ref int indexOfDelimiter, StringBuilder textJointem)
        {
            int sizeOfdelimiter = listOfDelimiter._size;
            string[] delimiterInner = listOfDelimiter._innerArray;
            ColumnDataJumper jumper = new ColumnDataJumper();

            // With spilled arrays enabled, the whole range is calculated up front, and the formula
            // branch below then skips its per-cell calculation.
            bool enableSpilledArray = context._enableSpilledArray;

            if (enableSpilledArray)
            {
                worksheet._dataStorage.EnsureCalculated((SpreadEvaluationContext)context, row, column, row2, column2, true, true, true, false);
            }

            // The fast path needs exactly one delimiter and either at most 128 rows, or at most
            // 1024 rows when the range is more than 128 columns wide. For example, 500 rows by 200
            // columns qualifies, while 500 rows by 10 columns falls to the slow path.
            int rowCount = row2 - row + 1;
            if ((rowCount <= 128 || (rowCount <= 1024 && column2 - column > 127)) && sizeOfdelimiter == 1)
            {
                #region for single delimiter, joined per row
                string delimiter = delimiterInner[0];
                // Storage is walked column by column, but the output must be row-major, so each
                // row gets its own builder. Row 0 uses the caller's builder, which is why the rows
                // are concatenated into it at the end.
                StringBuilder[] stringBuilders = new StringBuilder[rowCount];
                stringBuilders[0] = textJointem;
                for (int r = 1; r < rowCount; r++)
                    stringBuilders[r] = new StringBuilder();

                // Starting one column to the left of the range lets an empty gap before the first
                // stored column be detected the same way as gaps between columns.
                int previousColumnIndex = column - 1;
                ColumnData columnData = jumper.Init(worksheet, column, column2, row, row2, false, true);
                while (columnData != null)
                {
                    int columnIndex = columnData.ColumnIndex;
                    // Columns with no stored data are not visited by the jumper. When empties are
                    // kept, each skipped column adds one delimiter to every row. For example, with
                    // the range starting at column 2 and the first stored column at 4, each row
                    // gets two delimiters.
                    if (!ignoreEmpty && previousColumnIndex + 1 < columnIndex)
                    {
                        for (int i = 0; i < rowCount; i++)
                        {
                            for (int j = previousColumnIndex + 1; j < columnIndex; j++)
                            {
                                stringBuilders[i].Append(delimiter);
                            }
                        }
                    }

                    previousColumnIndex = columnIndex;
                    while (jumper.MoveNextBlock())
                    {
                        switch (jumper.DataType)
                        {
                            #region Formula
                            case ColumnData.DataType.Formula:
                                {
                                    FormulaData[] fd = columnData._formulaDataHeap.Values;
                                    int end = jumper.ArrayIndex + jumper.Length;
                                    SpreadEvaluationContext evaluationContextSpread = (SpreadEvaluationContext)context;
                                    for (int i = jumper.ArrayIndex, r = jumper.RowIndex; i < end; i++, r++)
                                    {
                                        // r is an absolute sheet row, so subtracting the range's
                                        // first row selects that row's builder. textJointem is a
                                        // by-value parameter, so reassigning it only redirects
                                        // appends inside this method.
                                        var stringBuilder = stringBuilders[r - row];
                                        textJointem = stringBuilder;
                                        if (!enableSpilledArray)
                                        {
                                            // Cells are calculated one at a time only when the
                                            // range was not calculated up front. The handling of
                                            // results 1 and 2 matches the delimiter walk, except
                                            // that a circular mark here also ends the join.
                                            switch (fd[i].EnsureCalculated(evaluationContextSpread, columnData, r))
                                            {
                                                case 1:
                                                    if (context._detectingCircularReferences)
                                                    {
                                                        if (context._calcError != 0)
                                                        {
                                                            if (jumper._isUsedDataBinding)
                                                            {
                                                                jumper.ColumnData.ReleaseInternedStrings();
                                                            }
                                                            return true;
                                                        }

                                                        context._circularDetected = true;
                                                        return true;
                                                    }
                                                    break;
                                                case 2:
                                                    if (jumper._isUsedDataBinding)
                                                    {
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    }
                                                    return true;

                                            }
                                        }

                                        switch (fd[i]._valueType)
                                        {
                                            #region cases for spill
                                            // A spill conflict becomes the Spill error and falls
                                            // through to the shared error exit below.
                                            case FormulaData.ValueType.SpilledArrayError:
                                                context.Error = CalcError.Spill;
                                                break;
                                            // For a formula holding a spilled array, only the
                                            // first value of its array reference is joined for
                                            // this cell.
                                            case FormulaData.ValueType.SpilledArray:
                                                {
                                                    //!!! Do NOT write code out site "fd[i].EnsureCalculated(evaluateContext)" !!!
                                                    //such code has bug if there are no intersection over rows (columns) of this array.
                                                    //an SpilledArrayReference will be evaluated for all cells in the intersection and might cause infinite loop!
                                                    ref global::CellRange saref = ref fd[i].ArrayReference;
                                                    var b = saref.FirstValue;
                                                    switch (b._valueType)
                                                    {
                                                        // Inside these switches, continue skips the cell
                                                        // with no delimiter, while goto continueLabel adds
                                                        // the delimiter. A kept blank therefore contributes
                                                        // only a delimiter.
                                                        case ValueType.EmptyText:
                                                            if (ignoreEmpty)
                                                            {
                                                                continue;
                                                            }
                                                            goto continueLabel;

                                                        case ValueType.Error:
                                                            context.Error = b._error;
                                                            break;

                                                        // A first value that is itself a cell reference is
                                                        // reported as the Ref error rather than joined.
                                                        case ValueType.CellReference:
                                                            context.Error = CalcError.Ref;
                                                            break;

                                                        case ValueType.Logical:
                                                            textJointem.Append(b._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE);
                                                            goto continueLabel;

                                                        case ValueType.String:
                                                            if (ignoreEmpty && string.IsNullOrEmpty(b._text))
                                                            {
                                                                continue;
                                                            }
                                                            textJointem.Append(b._text);
                                                            goto continueLabel;

                                                        case ValueType.Number:
                                                            textJointem.Append(context.ConvertToString(b._number));
                                                            goto continueLabel;

                                                        case ValueType.Date:
                                                            textJointem.Append(b._date.ToString());
                                                            goto continueLabel;

                                                        case ValueType.Span:
                                                            textJointem.Append(b._timeSpan.ToString());
                                                            goto continueLabel;

                                                        case ValueType.Object:
                                                            if (b._obj == null)
                                                            {
                                                                if (ignoreEmpty)
                                                                {
                                                                    continue;
                                                                }
                                                            }
                                                            textJointem.Append(b._obj);
                                                            goto continueLabel;

                                                        // Any other first-value type skips the cell with no
                                                        // delimiter.
                                                        default:
                                                            continue;
                                                    }
                                                    break;
                                                }
                                            #endregion

                                            #region cases for normal
                                            // Error results leave the switch with break and fall
                                            // through to the shared error exit, unlike the value
                                            // cases, which jump to continueLabel.
                                            case FormulaData.ValueType.Error:
                                                context.Error = fd[i].Error;
                                                break;

                                            case FormulaData.ValueType.Number:
                                                textJointem.Append(context.ConvertToString(fd[i].Value));
                                                goto continueLabel;

                                            case FormulaData.ValueType.EmptyText:
                                                if (ignoreEmpty)
                                                {
                                                    continue;
                                                }
                                                goto continueLabel;

                                            // The Zero result type is written as "0" without
                                            // reading a stored number.
                                            case FormulaData.ValueType.Zero:
                                                textJointem.Append("0");
                                                goto continueLabel;

                                            case FormulaData.ValueType.Logical:
                                                textJointem.Append(fd[i].Boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE);
                                                goto continueLabel;

                                            case FormulaData.ValueType.Text:
                                                if (ignoreEmpty && string.IsNullOrEmpty(fd[i].TextValue))
                                                {
                                                    continue;
                                                }
                                                textJointem.Append(fd[i].TextValue);
                                                goto continueLabel;

                                            // A null object result counts as empty: it is skipped
                                            // when ignoring empties, otherwise it adds only the
                                            // delimiter, since appending null adds nothing.
                                            case FormulaData.ValueType.Object:
                                                if (fd[i].Obj == null)
                                                {
                                                    if (ignoreEmpty)
                                                    {
                                                        continue;
                                                    }
                                                }
                                                textJointem.Append(fd[i].Obj);
                                                goto continueLabel;

                                            default:
                                                continue;
                                            #endregion
                                        }

                                        #region for error
                                        // The shared error exit. context.Error is already set;
                                        // data-binding strings are released and true is returned,
                                        // which abandons the partial row builders.
                                        if (jumper._isUsedDataBinding)
                                        {
                                            jumper.ColumnData.ReleaseInternedStrings();
                                        }
                                        return true;
                                        #endregion

                                    // Each value that is kept passes through here, so each item in
                                    // the fast path is followed by exactly one delimiter, which
                                    // TEXTJOIN later trims once.
                                    continueLabel:;
                                        textJointem.Append(delimiter);
                                    }
                                    break;
                                }
                            #endregion

                            #region Error
                            case ColumnData.DataType.Error:
                                {
                                    // An error block ends the join with the code at the block's
                                    // first index.
                                    context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
                                    if (jumper._isUsedDataBinding)
                                    {
                                        jumper.ColumnData.ReleaseInternedStrings();
                                    }
                                    return true;
                                }
                            #endregion

                            #region String
                            case ColumnData.DataType.String:
                                {
                                    int end = jumper.ArrayIndex + jumper.Length;
                                    var strings = jumper.ColumnData._worksheet._workbook._sharedStrings._stringStorage;
                                    int[] indices = columnData._intHeap.Values;
                                    for (int i = jumper.ArrayIndex, r = jumper.RowIndex; i < end; i++, r++)
                                    {
                                        var stringBuilder = stringBuilders[r - row];
                                        textJointem = stringBuilder;
                                        var str = strings.Get(indices[i]);
                                        // Shared-string cells are joined unless empties are
                                        // ignored and the string is empty; a kept empty string
                                        // adds only the delimiter.
                                        if (!ignoreEmpty || str.Length > 0)
                                        {
                                            textJointem.Append(str);
                                            textJointem.Append(delimiter);
                                        }
                                    }
                                    break;
                                }
                            #endregion

                            #region Boolean
                            // Boolean blocks always add text, so ignoreEmpty has no effect on
                            // them. j counts the block's cells while i and r track the heap index
                            // and sheet row.
                            case ColumnData.DataType.Boolean:
                                {
                                    byte[] stores = columnData._byteHeap.Values;
                                    int end = jumper.Length;
                                    for (int i = jumper.ArrayIndex, r = jumper.RowIndex, j = 0; j < end; j += 1, i += 1, r += 1)
                                    {
                                        var stringBuilder = stringBuilders[r-row];
                                        textJointem = stringBuilder;
                                        if (stores[i] != 0)
                                            textJointem.Append(BuiltInDatas.TRUE);
                                        else
                                            textJointem.Append(BuiltInDatas.FALSE);

                                        textJointem.Append(delimiter);
                                    }
                                    break;
                                }
                            #endregion

                            #region Char
                            // Single-character cells are appended as the character followed by the
                            // delimiter.
                            case ColumnData.DataType.Char:
                                {
                                    char[] chars = jumper.GetCharArray();
                                    int start = jumper.ArrayIndex;
                                    int end = start + jumper.Length;
                                    int r = jumper.RowIndex;
                                    for (; start < end; start++, r++)
                                    {
                                        var stringBuilder = stringBuilders[r - row];
                                        textJointem = stringBuilder;
                                        textJointem.Append(chars[start]);
                                        textJointem.Append(delimiter);
                                    }
                                    break;
                                }
                            #endregion

                            #region Empty
                            // Blocks of empty cells add one delimiter per row when empties are
                            // kept, and nothing otherwise.
                            case ColumnData.DataType.Empty:
                                {
                                    if (ignoreEmpty == false)
                                    {
                                        int start = jumper.ArrayIndex;
                                        int end = start + jumper.Length;
                                        int r = jumper.RowIndex;
                                        for (; start < end; start++, r++)
                                        {
                                            var stringBuilder = stringBuilders[r - row];
                                            textJointem = stringBuilder;
                                            textJointem.Append(delimiter);
                                        }
                                    }
                                    break;
                                }
                            #endregion

                            #region case Object
                            // Object cells are appended through StringBuilder's object overload,
                            // so a null object adds only the delimiter.
                            case ColumnData.DataType.Object:
                                {
                                    object[] objects = columnData._objectHeap.Values;
                                    int end = jumper.ArrayIndex + jumper.Length;
                                    for (int i = jumper.ArrayIndex, r = jumper.RowIndex; i < end; i++, r++)
                                    {
                                        var stringBuilder = stringBuilders[r - row];
                                        textJointem = stringBuilder;
                                        textJointem.Append(objects[i]);
                                        textJointem.Append(delimiter);
                                    }
                                    break;
                                }
                            #endregion

                            // Numeric, date and time span blocks are handed to TextJoinNumber
                            // along with all the row builders. That method appends to each row's
                            // builder directly.
                            default:
                                TextJoinNumber(context, ref jumper, ignoreEmpty, listOfDelimiter, stringBuilders);
                                break;
                        }
                    }
                    columnData = jumper.MoveNextNonEmptyColumn();
                }

                // Columns to the right of the last stored column add one delimiter per row when
                // empties are kept. For example, with the last stored column at 4 and the range
                // ending at 6, each row gets two delimiters.
                if (!ignoreEmpty && previousColumnIndex < column2)
                {
                    for (int i = 0; i <= row2 - row; i++)
                    {
                        StringBuilder sb = stringBuilders[i];
                        for (int j = previousColumnIndex; j < column2; j++)
                        {
                            sb.Append(delimiter);
                        }
                    }
                }

                // The other rows are appended to row 0's builder, which is the caller's builder,
                // giving row-major output. For A1:B2 holding a b / c d with ",", the rows "a,b,"
                // and "c,d," become "a,b,c,d,".
                if (rowCount > 1)
                {
                    textJointem = stringBuilders[0];
                    for (int i = 1; i < rowCount; i++)
                    {
                        textJointem.Append(stringBuilders[i].ToString());
                    }
                }
                // The fast path never advances indexOfDelimiter, which is right because its single
                // delimiter sits at index 0.
                return false;
                #endregion
            }

            #region for Bad case
            //significantly slow case
            //since associated cells are not too much, use this method.
            SpreadEvaluationContext context2 = worksheet._workbookSet._calcEngine._evaluationContext;
            // The slow path reads each cell through the workbook set's evaluation context rather
            // than the one passed in, row by row and column by column, which already gives
            // row-major order.
            CellValue cellValue = default;
            for (int r1 = row; r1 <= row2; r1++)
            {
                for (int c1 = column; c1 <= column2; c1++)
                {
                    worksheet.GetValue(context2, r1, c1, ref cellValue);
                    switch (cellValue._valueType)
                    {
                        #region case EmptyText
                        // A kept blank cell breaks out of the switch so that only a delimiter is
                        // appended for it.
                        case ValueType.EmptyText:
                            //You can continue if there is no need to add delimiter
                            if (ignoreEmpty)
                            {
                                continue;
                            }
                            break;
                        #endregion

                        #region case Error
                        // An error cell sets the function's error and ends the join; TEXTJOIN then
                        // returns an empty string.
                        case ValueType.Error:
                            context.Error = cellValue._error;
                            return true;
                        #endregion

                        #region Boolean case
                        case ValueType.Logical:
                            textJointem.Append(cellValue._boolean ? BuiltInDatas.TRUE : BuiltInDatas.FALSE);
                            break;
                        #endregion

                        #region case String
                        // An empty string is skipped only when ignoring empties; otherwise it adds
                        // an empty item and its delimiter.
                        case ValueType.String:
                            if (cellValue._text.Length <= 0 && ignoreEmpty)
                            {
                                continue;
                            }
                            textJointem.Append(cellValue._text);
                            break;
                        #endregion

                        #region normalcase
                        case ValueType.Number:
                            textJointem.Append(context.ConvertToString(cellValue._number));
                            break;

                        // Dates and time spans are appended with their own ToString, not converted
                        // to serial numbers as on the storage paths.
                        case ValueType.Date:
                            textJointem.Append(cellValue._date.ToString());
                            break;

                        case ValueType.Span:
                            textJointem.Append(cellValue._timeSpan.ToString());
                            break;

                        case ValueType.Object:
                            if (cellValue._obj==null)
                            {
                                if (ignoreEmpty)
                                {
                                    continue;
                                }
                            }
                            textJointem.Append(cellValue._obj);
                            break;
                        // Any other value type is skipped with no delimiter.
                        default:
                            continue;
                            #endregion
                    }

                    // With one delimiter the index stays put. With several, it advances and wraps
                    // per item, continuing the rotation TEXTJOIN carries across arguments.
                    textJointem.Append(delimiterInner[indexOfDelimiter]);
                    if (sizeOfdelimiter > 1)
                    {
                        indexOfDelimiter++;
                        if (indexOfDelimiter == sizeOfdelimiter)
                        {
                            indexOfDelimiter = 0;
                        }
                    }
                }
            }
            #endregion
            return false;
        }

        /// <summary>
        /// Appends each value of the jumper's current numeric, date or time span block to its row's
        /// builder, each followed by the first delimiter. It is called only from the fast path,
        /// where the list holds exactly one delimiter.
        /// </summary>
        private bool TextJoinNumber(EvaluationContext context, ref ColumnDataJumper jumper, bool ignoreEmptym, DynamicArray<string> listOfDelimiter, StringBuilder[] stringBuilders)
        {
            string delimiter = listOfDelimiter._innerArray[0];
            ColumnData columnData = jumper.ColumnData;
            ColumnData.DataEntry[] entries = columnData._dataBlock.Values;
            int start = jumper.ArrayIndex;
            int end = start + jumper.Length;
            // The offset of the block's first row from the jumper's start row picks the first
            // builder. Each later element moves to the next row's builder with ++i, since a block
            // runs down consecutive rows.
            int i = jumper.RowIndex - jumper.StartRowIndex;
            StringBuilder stringBuilder = stringBuilders[i];
            ColumnData.DataType dataType = entries[jumper.EntryIndex].DataType;
            switch (dataType)
            {
                #region TEXTJOINInt
                case ColumnData.DataType.SByte:
                    {
                        byte[] bytes = columnData._byteHeap.Values;
                        // Values are formatted by StringBuilder's own numeric Append overloads
                        // rather than the context's ConvertToString. The sbyte cast reinterprets a
                        // stored 255 as -1.
                        stringBuilder.Append((sbyte)bytes[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append((sbyte)bytes[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                case ColumnData.DataType.Byte:
                    {
                        byte[] bytes = columnData._byteHeap.Values;

                        stringBuilder.Append(bytes[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append(bytes[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                case ColumnData.DataType.Int16:
                    {
                        short[] intArray = columnData._shortHeap.Values;
                        stringBuilder.Append(intArray[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append(intArray[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                case ColumnData.DataType.UInt16:
                    {
                        short[] intArray = columnData._shortHeap.Values;
                        // The ushort cast reinterprets the shared short storage, so a stored -1 is
                        // written as 65535.
                        stringBuilder.Append((ushort)intArray[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append((ushort)intArray[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                case ColumnData.DataType.Int32:
                    {
                        int[] intArray = columnData._intHeap.Values;
                        stringBuilder.Append(intArray[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append(intArray[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                case ColumnData.DataType.UInt32:
                    {
                        int[] intArray = columnData._intHeap.Values;
                        // The uint cast reinterprets the shared int storage, so a stored -1 is
                        // written as 4294967295.
                        stringBuilder.Append((uint)intArray[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append((uint)intArray[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                case ColumnData.DataType.Int64:
                    {
                        long[] intArray = jumper.GetInt64Array();
                        stringBuilder.Append(intArray[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append(intArray[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        ulong[] intArray = jumper.GetUInt64Array();
                        stringBuilder.Append(intArray[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append(intArray[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                #endregion

                #region TEXTJOINFloat
                case ColumnData.DataType.Single:
                    {
                        float[] floatArray = jumper.GetFloatArray();

                        stringBuilder.Append(floatArray[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append(floatArray[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                case ColumnData.DataType.Double:
                    {
                        double[] doubleArray = columnData._doubleHeap.Values;

                        stringBuilder.Append(doubleArray[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append(doubleArray[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                case ColumnData.DataType.Decimal:
                    {
                        decimal[] decimalArray = columnData._decimalHeap.Values;
                        // Decimals are converted to double before appending, so the text shows the
                        // double's formatting and precision.
                        stringBuilder.Append((double)decimalArray[start++]);
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append((double)decimalArray[start]);
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                #endregion

                #region TEXTJOINDate
                case ColumnData.DataType.DateTime:
                    {
                        Debug.Assert(columnData._worksheet != null);
                        bool isDateTimeCompatible = context.ExcelDateTimeCompatible;
                        bool date1904 = context._date1904;

                        long[] datetimeArray = jumper.GetInt64Array();
                        // Dates are written as serial numbers under the 1904-date and
                        // compatibility settings, matching how the delimiter path turns dates into
                        // numbers.
                        stringBuilder.Append(CalcHelper.ToNumber(DateTime.FromBinary(datetimeArray[start++]), date1904, isDateTimeCompatible));
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append(CalcHelper.ToNumber(DateTime.FromBinary(datetimeArray[start]), date1904, isDateTimeCompatible));
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                #endregion

                #region TimeSpan
                case ColumnData.DataType.TimeSpan:
                    {
                        long[] timespanArray = jumper.GetInt64Array();
                        // Time spans are written as the number SpreadsheetHelper produces, not as
                        // a formatted duration.
                        stringBuilder.Append(SpreadsheetHelper.ToTimeSpanNumber(timespanArray[start++]));
                        stringBuilder.Append(delimiter);
                        for (; start < end; start++)
                        {
                            stringBuilder = stringBuilders[++i];
                            stringBuilder.Append(SpreadsheetHelper.ToTimeSpanNumber(timespanArray[start]));
                            stringBuilder.Append(delimiter);
                        }
                        break;
                    }
                    #endregion
            }
            // No case in this method stops early, so it returns false in every case.
            return false;
        }

    }

    #endregion
}
