/*
 * Marks an argument position, with an optional flag, inside a token tree. It has no source span
 * and no text form, so Write throws NotSupportedException if it is ever asked for output, and a
 * copy keeps Position and IsOptional.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class AttributeToken : FormulaToken2
    {
        public int Position;

        private bool isOptional;

        public bool IsOptional
        {
            get => isOptional;
            set => isOptional = value;
        }

        public AttributeToken(int position) : base(0, 0)
        {
            Position = position;
            ValueType = ValueKindFlags.Value;
        }

        public override FormulaToken2 CreateInstance()
        {
            return new AttributeToken(Position) { IsOptional = isOptional };
        }

        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            throw new NotSupportedException();
        }
    }
}
