/*
 * Stands for an absent argument, with value kind Value and an empty span. It has no text form, so
 * Write throws NotSupportedException.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class MissingToken : FormulaToken2
    {
        public MissingToken()
            : base(0, 0)
        {
            ValueType = ValueKindFlags.Value;
        }

        public override FormulaToken2 CreateInstance()
        {
            return new MissingToken();
        }

        /// <inheritdoc />
        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            throw new NotSupportedException();
        }
    }
}
