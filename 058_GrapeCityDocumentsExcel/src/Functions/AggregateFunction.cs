/*
 * Implements AGGREGATE. It reads a function number from 1 to 19 and an option from 0 to 7, and for
 * functions 14 to 19 it also takes a k or percentile value. FilterReferences removes the cells the
 * option excludes from each referenced area. The surviving references then go to the static helper
 * of the chosen function, such as AverageOf, SumRanges or KthLargest. Filtered areas are rebuilt
 * as new area references, so each helper sees only the cells that remain.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
    internal class AggregateFunction : NumberFunction
    {
        public AggregateFunction()
          : base(new[] { "AGGREGATE" })
        {
            // Only three operands are fixed. EvaluateFrom(context, 2) later gathers every argument
            // from index 2 onward, so for functions 14 to 19 the k value arrives as the second
            // element of references.
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Value) });
            IsRangeResult = true;
        }

        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            // An error already on the context ends evaluation at once with 0 and leaves that error
            // in place.
            if (context.Error != CalcError.None)
                return 0.0;
            var functionNumber = args.GetNumberAt(context, 0);
            // Options is truncated to int before the 0 to 7 test, so 2.9 becomes 2. The function
            // number stays a double until the dispatch switch truncates it.
            var options = (int)args.GetNumberAt(context, 1);
            var references = args.EvaluateFrom(context, 2);
            if (functionNumber <= 0.0 || functionNumber > 19.0 || (options < 0 || options > 7) || references == null)
            {
                context.Error = CalcError.Value;
                return 0.0;
            }
            // skip_error stays true for functions 1 to 13. It is passed as the requireReferences
            // argument of FilterReferences, so for those functions every argument must be a cell
            // reference or the call yields #VALUE!.
            var skip_error = true;
            // Functions 14 to 19 need exactly two arguments from index 2: the data and k. Only the
            // data is kept for filtering, and k is read again from index 3 in the dispatch below.
            if (functionNumber >= 14.0 && functionNumber <= 19.0)
            {
                skip_error = false;
                if (references.Length != 2)
                {
                    context.Error = CalcError.Value;
                    return 0.0;
                }
                references = new[] { references[0] };
            }

            var ignore_text = false;
            // ignore_text is passed as the allowMultipleAreas argument. For functions 1 to 5, 9
            // and 14 to 16 a reference may span several areas. For the other functions a
            // multi-area reference makes FilterReferences return null, and the result is #VALUE!.
            if (functionNumber >= 1.0 && functionNumber <= 5.0 || functionNumber == 9.0 || (functionNumber >= 14.0 && functionNumber <= 16.0))
                ignore_text = true;
            var remove_range_error = false;
            // Each option chooses which cells FilterReferences drops. Option 0 (default) drops
            // only the nested cells, option 1 also drops hidden rows, option 2 also drops error
            // cells, and option 3 drops all three kinds. Option 4 drops nothing, 5 drops only
            // hidden rows, 6 only error cells, and 7 hidden rows and error cells. Options 2, 3, 6
            // and 7 also set remove_range_error, which only SUM (function 9) receives.
            switch (options)
            {
                case 1:
                    references = FilterReferences(context, true, false, true, skip_error, ignore_text, references);
                    break;
                case 2:
                    remove_range_error = true;
                    references = FilterReferences(context, false, true, true, skip_error, ignore_text, references);
                    break;
                case 3:
                    remove_range_error = true;
                    references = FilterReferences(context, true, true, true, skip_error, ignore_text, references);
                    break;
                case 4:
                    references = FilterReferences(context, false, false, false, skip_error, ignore_text, references);
                    break;
                case 5:
                    references = FilterReferences(context, true, false, false, skip_error, ignore_text, references);
                    break;
                case 6:
                    remove_range_error = true;
                    references = FilterReferences(context, false, true, false, skip_error, ignore_text, references);
                    break;
                case 7:
                    remove_range_error = true;
                    references = FilterReferences(context, true, true, false, skip_error, ignore_text, references);
                    break;
                default:
                    references = FilterReferences(context, false, false, true, skip_error, ignore_text, references);
                    break;
            }
            // A null result here means an entry failed the reference-kind or area-count test
            // inside FilterReferences.
            if (references == null)
            {
                context.Error = CalcError.Value;
                return 0.0;
            }
            // Helpers report problems through this local error, which is copied to the context
            // only when it is set.
            var error = CalcError.None;
            var result = 0.0;
            // The cast truncates, so a function number of 4.7 runs MAX.
            switch ((int)functionNumber)
            {
                case 1:
                    result = AverageFunction.AverageOf(ref error, references);
                    break;
                case 2:
                    result = Count2.CountValues(context, references);
                    break;
                case 3:
                    result = CountA.CountValues(context, references);
                    break;
                case 4:
                    result = MaxFunction.MaxOfNumbers(ref error, references);
                    break;
                case 5:
                    result = MinFunction.ComputeMin(ref error, references);
                    break;
                case 6:
                    result = ProductFunction.ComputeProduct(context, ref error, references);
                    break;
                case 7:
                    result = StdevFunction.ComputeStdev(ref error, references);
                    break;
                case 8:
                    result = StdevpFunction.ComputeStdevp(ref error, references);
                    break;
                case 9:
                    result = SumFunction.SumRanges(ref error, references, remove_range_error);
                    break;
                case 10:
                    result = VarFunction.VarCore(ref error, references);
                    break;
                case 11:
                    result = StatisticalFunctions.PopulationVariance(ref error, references, true, true);
                    break;
                case 12:
                    result = MedianFunction.MedianOf(ref error, references);
                    break;
                case 13:
                    result = ModeFunction.ComputeMode(ref error, references);
                    break;
                case 14:
                    // For functions 14 to 19 the k or percentile argument is read from index 3,
                    // which is the second element that EvaluateFrom gathered.
                    result = LargeFunction.KthLargest(context, references, args.GetNumberAt(context, 3), true);
                    break;
                case 15:
                    result = SmallFunction.ComputeSmall(context, ref error, references, args.GetNumberAt(context, 3), true);
                    break;
                case 16:
                    result = PercentileFunction.ComputePercentile(ref error, references, args.GetNumberAt(context, 3), true);
                    break;
                case 17:
                    result = QuartileFunction.ComputeQuartile(ref error, references, args.GetNumberAt(context, 3), true);
                    break;
                case 18:
                    result = PercentileExclusiveFunction.PercentileOf(ref error, references, args.GetNumberAt(context, 3), true);
                    break;
                case 19:
                    result = QuartileExclusiveFunction.QuartileOf(ref error, references, args.GetNumberAt(context, 3), true);
                    break;
            }
            if (error != CalcError.None)
                context.Error = error;
            return result;
        }

        /// <summary>
        /// Returns a new reference list in which each cell reference keeps only the cells allowed
        /// by the three ignore flags. It returns null when requireReferences is set and an entry is
        /// not a cell reference. It also returns null when allowMultipleAreas is false and an entry
        /// has more than one area. Non-reference entries pass through unchanged, except constants
        /// whose error items are dropped.
        /// </summary>
        private static CalcReferenceBase[] FilterReferences(EvalContext context, bool ignoreHiddenRows, bool ignoreErrors, bool ignoreNested, bool requireReferences, bool allowMultipleAreas, CalcReferenceBase[] references)
        {
            var result = new List<CalcReferenceBase>();
            foreach (var reference in references)
            {
                if (requireReferences)
                    if (reference == null || reference.RefKind != ReferenceKind2.Reference)
                        return null;
                if (!allowMultipleAreas && reference != null && reference.AreaCount > 1)
                    return null;
                List<string> sheetNames;
                List<IntervalList> regions;
                bool filtered;
                // Null and non-reference entries take this branch, and a null entry is added to
                // the result as null.
                if (reference == null || reference.RefKind != ReferenceKind2.Reference)
                {
                    var values = new List<CalcReferenceBase>();
                    var hasError = false;
                    // For a constant, each item is wrapped in its own single-value CalcRange.
                    // Error items are skipped when ignoreErrors is set.
                    if (reference != null && reference.RefKind == ReferenceKind2.Const)
                    {
                        reference.Reset();
                        CalcValue item;
                        while (reference.TryGetValue(out item))
                        {
                            if (item.Type != ValueKind2.Error || !ignoreErrors)
                            {
                                var value = new CalcRange(context.Context, true);
                                value.OnValue(item);
                                values.Add(value);
                            }
                            else
                                hasError = true;
                        }
                    }
                    // The split values replace the constant only if an error was actually dropped.
                    // Otherwise the original constant is kept, so {1,2} stays one entry, while
                    // {1,#N/A,2} under ignoreErrors becomes two entries, 1 and 2.
                    if (!hasError)
                        result.Add(reference);
                    else
                        result.AddRange(values);
                }
                else
                {
                    // sheetNames and regions stay index-aligned, because both get an entry only
                    // for an area that still has cells after filtering.
                    sheetNames = new List<string>();
                    regions = new List<IntervalList>();
                    filtered = false;
                    foreach (var cellReference in reference.Ranges)
                    {
                        // Each area becomes an IntervalList on its own sheet. For example, rows 2
                        // to 5 and columns 1 to 3 give CellRange4(2, 1, 4, 3).
                        SubtotalFunction.ResolveAreaBounds(context, cellReference, out var sheet, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn);
                        var range = new CellRange4(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1);
                        var region = new IntervalList();
                        region.AddRegion(range);
                        // The row set from GetDirtyRows is applied across all columns of the area
                        // as one exclusion block, so each such row is cut from every column of the
                        // range.
                        if (!region.IsEmpty & ignoreHiddenRows)
                        {
                            var hiddenRows = sheet.GetDirtyRows();
                            if (hiddenRows != null && hiddenRows.Count > 0)
                            {
                                var hiddenSpan = new TextSpan
                                {
                                    Start = range.FirstColumn,
                                    Length = range.ColumnCount
                                };
                                hiddenSpan.Formats = hiddenRows;
                                var hiddenRegion = new IntervalList();
                                hiddenRegion.Add(hiddenSpan, true);
                                region.ExceptWith(hiddenRegion);
                                filtered = true;
                            }
                        }
                        // Cells from both GetFormulaCellsIn and GetDependentCellsIn within the
                        // area are subtracted. Each removal marks the reference as filtered.
                        if (!region.IsEmpty & ignoreNested)
                        {
                            var subtotalCells = sheet.GetFormulaCellsIn(range);
                            if (subtotalCells != null && !subtotalCells.IsEmpty)
                            {
                                region.ExceptWith(subtotalCells);
                                filtered = true;
                            }
                            var aggregateCells = sheet.GetDependentCellsIn(range);
                            if (aggregateCells != null && !aggregateCells.IsEmpty)
                            {
                                region.ExceptWith(aggregateCells);
                                filtered = true;
                            }
                        }
                        // When errors are ignored, the cells that GetValueCellsIn returns for the
                        // area are subtracted.
                        if (!region.IsEmpty & ignoreErrors)
                        {
                            var errorCells = sheet.GetValueCellsIn(range);
                            if (errorCells != null && !errorCells.IsEmpty)
                            {
                                region.ExceptWith(errorCells);
                                filtered = true;
                            }
                        }
                        // An area left with no cells is dropped entirely.
                        if (!region.IsEmpty)
                        {
                            regions.Add(region);
                            sheetNames.Add(sheet.Name);
                        }
                    }
                    // If no exclusion removed anything, the reference is kept as it is, with its
                    // original areas. Only a filtered reference is rebuilt.
                    if (!filtered)
                        result.Add(reference);
                    else
                    {
                        // Rebuilding turns each interval of columns and each row span in its
                        // Formats into a rectangular CellReference. Spans are end-exclusive, so a
                        // row span of 3 to 6 becomes rows 3 to 5. A range with one excluded middle
                        // row therefore splits into two areas.
                        for (var index = 0; index < regions.Count; ++index)
                        {
                            foreach (TextSpan interval in regions[index])
                            {
                                foreach (IndexSpan span in interval.Formats)
                                {
                                    var area = new CellReference
                                    {
                                        Flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range
                                    };
                                    area.SheetName = sheetNames[index];
                                    area.Row = span.Start;
                                    area.Column = interval.Start;
                                    area.LastRow = span.End - 1;
                                    area.LastColumn = interval.End - 1;
                                    // Each rebuilt area becomes a formula reference owned by the
                                    // current evaluation context before it is added.
                                    var areaReference = context.Sheet.Workbook.CreateFormula(area, false);
                                    areaReference.Owner = context.Context;
                                    areaReference.Transpose(true);
                                    result.Add(areaReference);
                                }
                            }
                        }
                    }
                }
            }
            return result.ToArray();
        }
    }
}
