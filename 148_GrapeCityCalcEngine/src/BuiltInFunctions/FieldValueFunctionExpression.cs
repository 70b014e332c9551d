using System.Text;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// FIELDVALUE(value, field_name): a field of a rich value (a data type such as a stock or a
    /// place); #VALUE! for another value, #FIELD! for a field it does not have.
    /// </summary>
    internal class FieldValueFunctionExpression : MultiArgumentsFunctionExpression
    {
        public FieldValueFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected virtual string GetFieldName(EvaluationContext context, int startIndex)
        {
            return context.GetValue(startIndex + 1).GetText(context);
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var value = context.GetValue(startIndex);
            if (value._valueType >= ValueType.ValuesArray)
                value.ReadValueFromNonPrimitive(context);
            if (value._valueType == ValueType.Error)
            {
                context.Error = value._error;
                return;
            }
            string name = GetFieldName(context, startIndex);
            if (context.Error != CalcError.None)
                return;
            if (!(value._valueType == ValueType.Object && value._obj is IRichValue richValue))
            {
                context.Error = CalcError.Value;
                return;
            }
            if (!richValue.TryGetFieldValue(name, out object field))
            {
                context.Error = CalcError.Field;
                return;
            }
            result.SetValue(field);
        }
    }

    /// <summary>
    /// The field access value.Field (A1.Price) as a call: its field name is the name written, not a
    /// value; it is written back in the dotted form.
    /// </summary>
    internal sealed class _FVFunctionExpression : FieldValueFunctionExpression
    {
        public _FVFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override string GetFieldName(EvaluationContext context, int startIndex)
        {
            return _arguments[1] is FieldNameExpression field ? field.ConstantValue : base.GetFieldName(context, startIndex);
        }

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            if (_prefixWhitespace != null)
                sb.Append(_prefixWhitespace);
            _arguments[0].Unparse(engine, sb);
            sb.Append('.');
            _arguments[1].Unparse(engine, sb);
            if (_suffixWhitespace != null)
                sb.Append(_suffixWhitespace);
        }
    }
}
