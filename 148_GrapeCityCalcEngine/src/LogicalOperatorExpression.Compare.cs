using System;

namespace GrapeCity.CalcEngine
{
    internal partial class LogicalOperatorExpression<T>
    {
        /// <summary>
        /// Compares two values as a sheet does: an error on either side is the result; an empty
        /// value counts as 0, "" or FALSE after the other side's type; numbers sort before text,
        /// text before logical values; text compares without case.
        /// </summary>
        internal override void EvaluateAsMultiCells(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            if (operand1._valueType >= ValueType.ValuesArray)
                operand1.ReadValueFromNonPrimitive(context, true);
            if (operand2._valueType >= ValueType.ValuesArray)
                operand2.ReadValueFromNonPrimitive(context, true);
            if (operand1._valueType == ValueType.Error)
            {
                result.SetValue(operand1._error);
                return;
            }
            if (operand2._valueType == ValueType.Error)
            {
                result.SetValue(operand2._error);
                return;
            }
            result.SetValue(Operator.Test(Compare(context, operand1, operand2)));
        }

        internal static int Compare(EvaluationContext context, PrimitiveValue value1, PrimitiveValue value2)
        {
            var type1 = value1._valueType;
            var type2 = value2._valueType;
            if (type1 == ValueType.Empty || type2 == ValueType.Empty)
            {
                if (type1 == type2)
                    return 0;
                bool emptyFirst = type1 == ValueType.Empty;
                var other = emptyFirst ? value2 : value1;
                int c;
                switch (other._valueType)
                {
                    case ValueType.Text: c = other._text.Length == 0 ? 0 : -1; break;
                    case ValueType.Logical: c = other._boolean ? -1 : 0; break;
                    default: c = 0.0.CompareTo(other.GetNumber(context, false)); break;
                }
                return emptyFirst ? c : -c;
            }
            return value1.CompareTo(context, value2);
        }
    }
}
