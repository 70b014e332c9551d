/*
 * Implements ge: it pops the second operand, compares it with the one beneath, and replaces the
 * lower one with a boolean. Integers, reals and mixes of the two compare numerically, and two
 * strings compare by their bytes; any other pairing is a type error.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class GeOperator : OperatorObject
    {
        private GeOperator()
            : base(PsOperatorType.Ge, "ge")
        {
        }

        public static readonly GeOperator GeOperatorInstance = new GeOperator();

        public override void Execute(PostScriptContext ctx)
        {
            PsObjectValue o2 = ctx.OperandStackProperty.Pop();
            PsObjectValue o1 = ctx.OperandStackProperty.Peek();

            PsObjectValue result;
            if (o1.ObjectType == PsObjectType.Integer)
            {
                if (o2.ObjectType == PsObjectType.Integer)
                {
                    // Two integers compare as ints, so no precision is lost for large values.
                    int i1 = o1.GetInt();
                    int i2 = o2.GetInt();
                    result = i1 >= i2 ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else if (o2.Value is RealObject num)
                {
                    // A mixed pair converts the integer to float before comparing, so very large
                    // integers may round.
                    float i1 = o1.GetInt();
                    result = i1 >= num.Value ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else
                {
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    result = null;
                }
            }
            else if (o1.ObjectType == PsObjectType.Real)
            {
                float r1 = o1.GetReal();
                if (o2.ObjectType == PsObjectType.Integer)
                {
                    float i2 = o2.GetInt();
                    result = r1 >= i2 ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else if (o2.Value is RealObject num)
                {
                    result = r1 >= num.Value ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                }
                else
                {
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    result = null;
                }
            }
            else if (o1.Value is StringObject str1 && o2.Value is StringObject str2)
            {
                // Each string is passed as its byte buffer, its start offset (the Type member) and
                // its length, and the sign of the result drives the outcome.
                int r = BytesHelper.CompareBytes(str1.Bytes, str1.Type, str1.Length, str2.Bytes, str2.Type, str2.Length);
                result = r >= 0 ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
            }
            else
            {
                // Reached when the first operand is neither a number nor a string, or when a
                // string is paired with a non-string.
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
                result = null;
            }

            ctx.OperandStackProperty.Replace(result);
        }
    }
}
