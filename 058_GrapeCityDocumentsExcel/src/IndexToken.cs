/*
 * Carries an argument position and a caller-chosen value kind with an empty source span. It has no
 * text form, so Write throws NotSupportedException.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class IndexToken : FormulaToken2
    {
        public int Position;

        public IndexToken(int position, ValueKindFlags valueType)
            : base(0, 0)
        {
            Position = position;
            ValueType = valueType;
        }

        public override FormulaToken2 CreateInstance()
        {
            return new IndexToken(Position, ValueType);
        }

        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            throw new NotSupportedException();
        }
    }
}
