/*
 * Wraps a cell reference and picks its value kind once in the constructor. Write outputs it as A1
 * text when the context is shared and through the reference's own writer otherwise.
 */
namespace GrapeCity.Documents.Excel
{
    internal class CellRangeToken : ReferenceToken
    {
        public CellReference Reference;
        public bool IsExternal;

        public CellRangeToken(CellReference reference, int startIndex, int endIndex) : base(startIndex, endIndex)
        {
            Reference = reference;
            // Order matters here: an error reference wins over everything, then a reference with
            // an end sheet becomes a collection, then the Range flag gives a range, and anything
            // else is a single cell.
            if (Reference.IsError)
                ValueType = ValueKindFlags.Error;
            else if (Reference.HasEndSheet)
                ValueType = ValueKindFlags.ReferenceCollection;
            else if ((Reference.Flags & ReferenceFlags.Range) == ReferenceFlags.Range)
                ValueType = ValueKindFlags.RangeReference;
            else
                ValueType = ValueKindFlags.CellReference;
        }

        public override FormulaToken2 CreateInstance()
        {
            return new CellRangeToken(Reference, StartIndex, EndIndex)
            {
                IsExternal = IsExternal
            };
        }

        /// <inheritdoc />
        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            if (context.IsShared)
                builder.AppendString(Reference.ToA1Reference(null, context));
            else
                Reference.WriteTo(builder, context);
        }
    }
}
