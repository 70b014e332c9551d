using System;

namespace Infragistics.Documents.Excel.CalcEngine
{
    /// <summary>A failure while a formula is evaluated.</summary>
    public class UltraCalcException : Exception
    {
        public UltraCalcException() { }

        public UltraCalcException(string message) : base(message) { }
    }

    /// <summary>Carries an error value out of a conversion; the evaluator turns it into the formula's result.</summary>
    public class UltraCalcErrorException : UltraCalcException
    {
        private readonly ExcelCalcErrorValue value;

        public UltraCalcErrorException(ExcelCalcErrorValue value)
            : base(value.Message)
        {
            this.value = value;
        }

        public ExcelCalcErrorValue Value { get { return this.value; } }
    }

    /// <summary>The error values a formula can give.</summary>
    public enum ExcelCalcErrorCode
    {
        Reference,
        Value,
        Div,
        NA,
        Num,
        Null,
        Name,
    }
}
