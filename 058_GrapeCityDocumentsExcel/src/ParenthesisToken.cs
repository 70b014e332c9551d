/*
 * Represents a parenthesized expression whose value kind, secondary kind, volatile flag and
 * dynamic flag are read from and written to its first argument instead of being stored. With no
 * arguments, the getters return None or false and the setters do nothing, which is why CloneTree
 * does not copy these values onto a fresh copy.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ParenthesisToken : FormulaToken2
    {
        /// <inheritdoc />
        public override ValueKindFlags ValueType
        {
            get => Arguments.Count > 0 ? Arguments[0].ValueType : ValueKindFlags.None;
            set
            {
                if (Arguments.Count > 0) Arguments[0].ValueType = value;
            }
        }

        /// <inheritdoc />
        public override ValueKindFlags SecondaryValueType
        {
            get => Arguments.Count > 0 ? Arguments[0].SecondaryValueType : ValueKindFlags.None;
            set
            {
                if (Arguments.Count > 0) Arguments[0].SecondaryValueType = value;
            }
        }

        /// <inheritdoc />
        public override bool IsVolatile
        {
            get => Arguments.Count > 0 && Arguments[0].IsVolatile;
            set
            {
                if (Arguments.Count > 0) Arguments[0].IsVolatile = value;
            }
        }

        /// <inheritdoc />
        public override bool IsDynamic
        {
            get => Arguments.Count > 0 && Arguments[0].IsDynamic;
            set
            {
                if (Arguments.Count > 0) Arguments[0].IsDynamic = value;
            }
        }

        public ParenthesisToken(int startIndex, int endIndex) : base(startIndex, endIndex)
        {
        }

        public override FormulaToken2 CreateInstance()
        {
            return new ParenthesisToken(StartIndex, EndIndex);
        }

        /// <inheritdoc />
        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            builder.AppendString("(");
            // All arguments are written back to back with no separator, and nulls are skipped, so
            // a single child A1+1 gives (A1+1).
            foreach (var parm in Arguments)
            {
                parm?.Write(builder, context);
            }
            builder.AppendString(")");
        }
    }
}
