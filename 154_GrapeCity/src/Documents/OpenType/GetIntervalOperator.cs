/*
 * Implements getinterval: it pops a count and an index, then replaces the array, procedure or
 * string beneath them with a sub-range of the same kind, starting at the index and holding count
 * elements. Negative indexes or counts, ranges past the end, a non-integer index or count, and
 * other container types are all rejected.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class GetIntervalOperator : OperatorObject
    {
        private GetIntervalOperator()
            : base(PsOperatorType.GetInterval, "getinterval")
        {
        }

        public static readonly GetIntervalOperator GetIntervalOperatorInstance = new GetIntervalOperator();

        public override void Execute(PostScriptContext ctx)
        {
            // The first out value is the top of the stack, so o3 is the count and o2 is the index.
            ctx.OperandStackProperty.Pop2(out var o3, out var o2);
            if (o2.Value is IntegerObject index && o3.Value is IntegerObject count)
            {
                int i = index.Value;
                int c = count.Value;
                if (i < 0 || c < 0)
                    ErrorThrower.ThrowPsError(PsError.RangeCheck);

                var o1 = ctx.OperandStackProperty.Peek();
                switch (o1.ObjectType)
                {
                    case PsObjectType.Array:
                        // A zero count yields a fixed empty value without checking the index
                        // against the length.
                        if (c == 0)
                        {
                            ctx.OperandStackProperty.Replace(PsObjectValue.EmptyName);
                            break;
                        }
                        var array = (ArrayObject)o1.Value;
                        // Type is the element count; for five elements, index 1 with count 3 needs
                        // 4 and passes, while index 3 with count 3 needs 6 and is a range error.
                        if (array.Type < i + c)
                            ErrorThrower.ThrowPsError(PsError.RangeCheck);
                        // The result is built over the same Elements, with the offset moved
                        // forward by the index.
                        ctx.OperandStackProperty.Replace(new PsObjectValue((PsObject)new ArrayObject(array.Elements, array.Offset + i, c)));
                        break;
                    case PsObjectType.Procedure:
                        if (c == 0)
                        {
                            ctx.OperandStackProperty.Replace(PsObjectValue.EmptyArray);
                            break;
                        }
                        var proc = (ProcedureObject)o1.Value;
                        if (proc.Type < i + c)
                            ErrorThrower.ThrowPsError(PsError.RangeCheck);
                        ctx.OperandStackProperty.Replace(new PsObjectValue((PsObject)new ProcedureObject(proc.Elements, proc.Offset + i, c)));
                        break;
                    case PsObjectType.String:
                        if (c == 0)
                        {
                            ctx.OperandStackProperty.Replace(PsObjectValue.EmptyString);
                            break;
                        }
                        var str = (StringObject)o1.Value;
                        if (str.Length < i + c)
                            ErrorThrower.ThrowPsError(PsError.RangeCheck);
                        // For strings Type is the start offset into Bytes, so the new start is
                        // that offset plus the index.
                        ctx.OperandStackProperty.Replace(new PsObjectValue((PsObject)new StringObject(str.Bytes, str.Type + i, c)));
                        break;
                    default:
                        ErrorThrower.ThrowPsError(PsError.TypeCheck);
                        break;
                }
            }
            else
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
        }
    }
}
