/*
 * Combines two references into one list of areas, with the first argument's areas followed by the
 * second's, without merging or removing overlaps, after checking that they share one sheet.
 */
using System.Collections.Generic;


namespace GrapeCity.Documents.Excel
{
    internal class UnionFunction: ReferenceFunction
    {
        public UnionFunction(): base("Union") 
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
            var areas = firstRange.GetRanges(context.Sheet.Name, ref error);
            if (areas != null)
            {
                foreach (var area in areas)
                {
                    references.Add(area);
                }
            }

            // The error variable is shared across both GetRanges calls and the sheet check, so the
            // first error recorded is the one kept.
            areas = secondRange.GetRanges(context.Sheet.Name, ref error);
            if (areas != null)
            {
                foreach (var area in areas)
                {
                    references.Add(area);
                }
            }

            // Unlike Intersect and Range, a validation error here is set on the context but the
            // collected areas are still returned.
            ReferenceErrorChecker.ValidateReferences(references, ref error);
            if (error != CalcError.None)
            {
                context.Error = error;
            }

            return references;
        }
    }
}
