/*
 * Numeric literal token whose value kind is Number. Write formats it with G15 and the context's
 * Options as format provider, so at most 15 significant digits appear: 0.1+0.2, stored as
 * 0.30000000000000004, is written as 0.3.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal class NumberToken : LiteralToken2
    {
        private double numberValue;

        public double Value
        {
            get => numberValue;
            set => numberValue = value;
        }

        public NumberToken(int startIndex, int endIndex, double value) : base(startIndex, endIndex)
        {
            Value = value;
            ValueType = ValueKindFlags.Number;
        }

        public override FormulaToken2 CreateInstance()
        {
            return new NumberToken(StartIndex, EndIndex, Value);
        }

        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            builder.AppendString(Value.ToString("G15", context.Options));
        }
    }
}
