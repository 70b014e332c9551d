/*
 * Builds the smallest single rectangle that encloses every area of both references, after
 * resolving them against the current sheet and checking that they share one sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace GrapeCity.Documents.Excel
{
    internal class RangeFunction: ReferenceFunction
    {
        public RangeFunction(): base("Range") 
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Reference, 2);
            IsLazy = true;
        }

        public override IEnumerable<CellReference> EnumerateResults(EvalContext context, ArgumentReader reader)
        {
            var error = CalcError.None;
            // A null reference list on either side sets a value error and returns null.
            var firstRefs = reader.GetReferencesAt(context, 0);
            if (firstRefs == null)
            {
                context.Error = CalcError.Value;
                return null;
            }

            var secondRefs = reader.GetReferencesAt(context, 1);
            if (secondRefs == null)
            {
                context.Error = CalcError.Value;
                return null;
            }

            var firstRange = new CalcRange(context.Context, true);
            firstRange.SetReferences(firstRefs);
            var secondRange = new CalcRange(context.Context, true);
            secondRange.SetReferences(secondRefs);
            // The bounds start at the int extremes, so the first area always replaces all four.
            int minColumn = int.MaxValue, maxColumn = int.MinValue, minRow = int.MaxValue, maxRow = int.MinValue;
            var firstAreas = firstRange.GetRanges(context.Sheet.Name, ref error);
            var secondAreas = secondRange.GetRanges(context.Sheet.Name, ref error);
            // Errors from both GetRanges calls and from the sheet check share one variable, and
            // any of them stops the method with null.
            ReferenceErrorChecker.ValidateReferences(firstAreas.Concat(secondAreas), ref error);
            if (error != CalcError.None)
            {
                context.Error = error;
                return null;
            }

            // Both arguments feed the same four bounds, so area order does not matter. For
            // example, B2:C3 with E5 gives B2:E5.
            if (firstAreas != null)
                foreach (var area in firstAreas)
                {
                    if (minColumn > area.Column)
                    {
                        minColumn = area.Column;
                    }

                    if (minRow > area.Row)
                    {
                        minRow = area.Row;
                    }

                    if (maxColumn < area.LastColumn)
                    {
                        maxColumn = area.LastColumn;
                    }

                    if (maxRow < area.LastRow)
                    {
                        maxRow = area.LastRow;
                    }
                }

            if (secondAreas != null)
                foreach (var area in secondAreas)
                {
                    if (minColumn > area.Column)
                    {
                        minColumn = area.Column;
                    }

                    if (minRow > area.Row)
                    {
                        minRow = area.Row;
                    }

                    if (maxColumn < area.LastColumn)
                    {
                        maxColumn = area.LastColumn;
                    }

                    if (maxRow < area.LastRow)
                    {
                        maxRow = area.LastRow;
                    }
                }

            var bounds = new CellReference
            {
                Flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range, Column = minColumn, LastColumn = maxColumn, Row = minRow, LastRow = maxRow, SheetIndex = firstAreas.First().SheetIndex,
                SheetName = firstAreas.First().SheetName
            };
            // The result is always a single-element sequence.
            return new[] {bounds};
        }
    }
}
