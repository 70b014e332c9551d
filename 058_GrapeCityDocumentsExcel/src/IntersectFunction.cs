/*
 * Computes the intersection of two references. Each argument's areas are resolved against the
 * current sheet and checked to lie on one sheet, and every pair of overlapping areas contributes
 * their shared rectangle. A missing reference gives a value error, a sheet mismatch gives the
 * checker's error, and an empty intersection gives a null error.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace GrapeCity.Documents.Excel
{
    internal class IntersectFunction: ReferenceFunction
    {
        public IntersectFunction(): base("Intersect") 
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Reference, 2);
            IsLazy = true;
        }

        public override IEnumerable<CellReference> EnumerateResults(EvalContext context, ArgumentReader reader)
        {
            var error = CalcError.None;
            // A null reference list on either side sets a value error and returns null before
            // anything is resolved.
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
            var references = new List<CellReference>();
            // Both GetRanges calls share the error variable, and ValidateReferences never
            // overwrites an error already set, so the first failure is the one reported and the
            // method returns null.
            var firstAreas = firstRange.GetRanges(context.Sheet.Name, ref error);
            var secondAreas = secondRange.GetRanges(context.Sheet.Name, ref error);
            ReferenceErrorChecker.ValidateReferences(firstAreas.Concat(secondAreas), ref error);
            if (error != CalcError.None)
            {
                context.Error = error;
                return null;
            }

            if (firstAreas != null && secondAreas != null)
            {
                foreach (var first in firstAreas)
                {
                    foreach (var second in secondAreas)
                    {
                        // Two areas overlap when, on both axes, each starts no later than the
                        // other ends. The overlap runs from the larger start to the smaller end;
                        // for example, rows 1–5 and 3–8 give rows 3–5, while columns 2–4 and 5–6
                        // do not overlap.
                        if ((second.Row <= first.LastRow) && (second.LastRow >= first.Row) && (second.Column <= first.LastColumn) && (second.LastColumn >= first.Column))
                        {
                            var overlap = new CellReference
                            {
                                Flags = ReferenceFlags.Row | ReferenceFlags.Column | ReferenceFlags.Range, Row = Math.Max(first.Row, second.Row), LastRow = Math.Min(first.LastRow, second.LastRow),
                                Column = Math.Max(first.Column, second.Column), LastColumn = Math.Min(first.LastColumn, second.LastColumn), SheetIndex = first.SheetIndex, SheetName = first.SheetName
                            };
                            // Each overlapping pair adds its own area, stamped with the first
                            // area's sheet, so the list can hold overlapping pieces when areas
                            // within one argument overlap each other.
                            references.Add(overlap);
                        }
                    }
                }
            }

            // When nothing overlaps, a null error is set and the empty list is still returned with
            // it.
            if (references.Count == 0)
            {
                error = CalcError.Null;
            }

            if (error != CalcError.None)
            {
                context.Error = error;
            }

            return references;
        }
    }
}
