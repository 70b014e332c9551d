/*
 * Literal token for a formula error value. It stores the error code, sets the value kind to Error
 * at construction, and writes the code through CalcErrorHelpers.ToDisplayText.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ErrorToken : LiteralToken2
    {
        private CalcError code;

        public CalcError Code
        {
            get => code;
            set => code = value;
        }

        public ErrorToken(int startIndex, int endIndex, CalcError code) : base(startIndex, endIndex)
        {
            Code = code;
            ValueType = ValueKindFlags.Error;
        }

        public override FormulaToken2 CreateInstance()
        {
            return new ErrorToken(StartIndex, EndIndex, Code);
        }

        public override void Write(FragmentBuilder builder, FormulaCell context)
        {
            builder.AppendString(CalcErrorHelpers.ToDisplayText(Code));
        }
    }
}
