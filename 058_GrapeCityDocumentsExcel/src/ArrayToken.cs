/*
 * Holds an inline array constant as a matrix of calculated values and writes it back as formula
 * text in braces, with rows separated by semicolons and columns by commas. CreateInstance copies
 * the matrix through Clone, so a cloned token does not hold the same matrix reference as the
 * source.
 */
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents an Array as argument
    /// </summary>
    internal class ArrayToken : FormulaToken2
    {
        private CellMatrix values;

        public CellMatrix Values
        {
            get => this.values;
            set
            {
                if (this.values != value)
                {
                    this.values = value;
                }
            }
        }

        public ArrayToken(int startIndex, int endIndex)
            : base(startIndex, endIndex)
        {
            ValueType = ValueKindFlags.Array;
        }

        public override FormulaToken2 CreateInstance()
        {
            var result = new ArrayToken(StartIndex, EndIndex);

            if (Values != null)
                result.Values = Values.Clone();

            return result;
        }

        /// <inheritdoc />
        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            builder.AppendString("{");
            // Values must be set before writing. A 2x2 matrix holding 1, 2, 3 and 4 comes out as
            // {1,2;3,4}.
            for (int i = 0; i < values.GetDimension(0); i++)
            {
                if (i > 0)
                    builder.AppendString(";");
                for (int j = 0; j < values.GetDimension(1); j++)
                {
                    if (j > 0)
                        builder.AppendString(",");
                    WriteValue(builder, values[i, j]);
                }
            }
            builder.AppendString("}");
        }

        /// <summary>
        /// Numbers use the invariant culture here, so 0.5 is written with a period whatever context
        /// is given. Value kinds without a case write nothing and leave an empty slot between the
        /// separators.
        /// </summary>
        private void WriteValue(FragmentBuilder builder, CalcValue value)
        {
            switch (value.Type)
            {
                case ValueKind2.Empty:
                    builder.AppendString("Empty");
                    break;

                case ValueKind2.Number:
                    builder.AppendString(value.NumberValue.ToString(CultureInfo.InvariantCulture));
                    break;

                case ValueKind2.Text:
                    // Embedded quotes are doubled, so a"b becomes "a""b". A null text writes an
                    // empty pair of quotes.
                    builder.AppendString("\"" + value.TextValue?.Replace("\"", "\"\"") + "\"");
                    break;

                case ValueKind2.Logical:
                    builder.AppendString(value.LogicalValue.ToString().ToUpperInvariant());
                    break;

                case ValueKind2.Error:
                    builder.AppendString(CalcErrorHelpers.ToDisplayText(value.ErrorValue));
                    break;
            }
        }
    }
}
