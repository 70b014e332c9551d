/*
 * Implements the PostScript known operator. It pops a key, takes the dictionary beneath it and
 * replaces that dictionary with a boolean from looking the key up in its entries. A null key, or
 * an operand beneath that is not a dictionary, raises a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class KnownOperator : OperatorObject
    {
        KnownOperator() : base(DP.PsOperatorType.Known, "known") { }
        public static readonly KnownOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue key = context.OperandStackProperty.Pop();
            PsObjectValue target = context.OperandStackProperty.Peek();
            if (target.Value is DictionaryObject dictionary && key.ObjectType != DP.PsObjectType.Null)
            {
                PsObject name = key.Value;
                if (key.ObjectType == DP.PsObjectType.String)
                {
                    // String keys are turned into their name object through the context, so a
                    // string finds an entry that was stored under the matching name.
                    name = context.FindNameFromString((StringObject)name);
                }
                context.OperandStackProperty.Replace(dictionary.Entries.ContainsKey(name) ? PsObjectValue.FalseValue : PsObjectValue.TrueValue);
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
        }
    }
}
