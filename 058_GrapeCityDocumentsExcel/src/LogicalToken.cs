/*
 * Boolean literal token whose value kind is Logical; a copy keeps its span and flag. Write
 * upper-cases bool.ToString, so true becomes TRUE and false becomes FALSE regardless of culture.
 */
namespace GrapeCity.Documents.Excel
{
    internal class LogicalToken : LiteralToken2
    {
        private bool flag;

        public bool Flag
        {
            get => flag;
            set => flag = value;
        }

        public LogicalToken(int startIndex, int endIndex, bool flag) : base(startIndex, endIndex)
        {
            Flag = flag;
            ValueType = ValueKindFlags.Logical;
        }

        public override FormulaToken2 CreateInstance()
        {
            return new LogicalToken(StartIndex, EndIndex, Flag);
        }

        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            builder.AppendString(Flag.ToString().ToUpperInvariant());
        }
    }
}
