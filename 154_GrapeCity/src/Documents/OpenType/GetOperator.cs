/*
 * Implements get: it pops a key or index and replaces the container beneath it with the element
 * found, covering arrays, procedures, dictionaries and strings. Integer positions are
 * bounds-checked against the container's length, and missing dictionary keys are undefined. The
 * built-in operator dictionary is not searched as a table; its entries are located from the
 * negative Hash of the name key and read from the context's fixed object arrays.
 */
#nullable disable
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class GetOperator : OperatorObject
    {
        private GetOperator()
            : base(PsOperatorType.Get, "get")
        {
        }

        public static readonly GetOperator GetOperatorInstance = new GetOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var os = ctx.OperandStackProperty;
            var o2 = os.Pop();
            var o1 = os.Peek();
            switch (o1.ObjectType)
            {
                case PsObjectType.Array:
                    if (o2.Value is IntegerObject i)
                    {
                        var array = (ArrayObject)o1.Value;
                        int index = i.Value;
                        // For arrays Type is the element count, so valid indexes run from 0 to
                        // Type - 1 and are added to Offset.
                        if (index < 0 || index >= array.Type)
                            ErrorThrower.ThrowPsError(PsError.RangeCheck);
                        os.Replace(array.Elements[array.Offset + index]);
                    }
                    else
                        ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    break;

                case PsObjectType.Procedure:
                    if (o2.Value is IntegerObject i1)
                    {
                        var array1 = (ProcedureObject)o1.Value;
                        int index = i1.Value;
                        if (index < 0 || index >= array1.Type)
                            ErrorThrower.ThrowPsError(PsError.RangeCheck);
                        os.Replace(array1.Elements[array1.Offset + index]);
                    }
                    else
                        ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    break;

                case PsObjectType.Dictionary:
                    // Any key type is accepted here except the default object type.
                    if (o2.ObjectType != default)
                    {
                        var key = o2.Value;
                        if (o2.ObjectType == PsObjectType.String)
                            key = ctx.FindNameFromString((StringObject)key);
                        // This is a reference comparison with the shared operator dictionary.
                        if ((object)o1.Value == PostScriptContext.OperatorDictionary)
                        {
                            if (key is NameObject name)
                            {
                                int n = name.Hash;
                                // Hashes below -10 index ReservedObjects, so -11 maps to 0 and -12
                                // maps to 1.
                                if (n < -10)
                                {
                                    os.Replace(PostScriptContext.ReservedObjects[-(n + 10 + 1)]);
                                    return;
                                }
                                else if (n < 0)
                                {
                                    // Hashes from -10 to -1 index SpecialObjects, so -1 maps to 0
                                    // and -10 maps to 9.
                                    os.Replace(ctx.SpecialObjects[-(n + 1)]);
                                    return;
                                }
                            }
                        }
                        else
                        {
                            if (((DictionaryObject)o1.Value).Entries.TryGetValue(key, out var result))
                            {
                                os.Replace(result);
                                return;
                            }
                        }
                        // Reached when the key is missing, or when the operator dictionary is
                        // given a non-name key or a name whose Hash is zero or above.
                        ErrorThrower.ThrowPsError(PsError.Undefined);
                    }
                    else
                        ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    break;

                case PsObjectType.String:
                    if (o2.Value is IntegerObject i2)
                    {
                        var str = (StringObject)o1.Value;
                        int index = i2.Value;
                        if (index < 0 || index >= str.Length)
                            ErrorThrower.ThrowPsError(PsError.RangeCheck);
                        // A string element comes back as the integer value of its byte.
                        os.Replace(new PsObjectValue((int)str.Bytes[str.Type + index]));
                    }
                    else
                        ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    break;

                default:
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    break;
            }
        }
    }
}
