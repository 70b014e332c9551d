/*
 * Implements length: the top operand stays in place and is replaced by an integer count taken from
 * the array, procedure, dictionary, string or name it holds. Any other type raises a type-check
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class LengthOperator : OperatorObject
    {
        LengthOperator() : base(DP.PsOperatorType.Length, "length") { }
        public static readonly LengthOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue value = context.OperandStackProperty.Peek();
            switch (value.ObjectType)
            {
                case DP.PsObjectType.Array:
                    // For arrays, procedures and names the count is read from their Type member,
                    // while dictionaries use their entry Count and strings their Length.
                    value = new PsObjectValue(((ArrayObject)value.Value).Type);
                    break;
                case DP.PsObjectType.Procedure:
                    value = new PsObjectValue(((ProcedureObject)value.Value).Type);
                    break;
                case DP.PsObjectType.Dictionary:
                    value = new PsObjectValue(value.GetDictionary().Count);
                    break;
                case DP.PsObjectType.String:
                    value = new PsObjectValue(((StringObject)value.Value).Length);
                    break;
                case DP.PsObjectType.Name:
                    value = new PsObjectValue(((NameObject)value.Value).Type);
                    break;
                default:
                    ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
                    break;
            }
            // One Replace after the switch writes whichever count was chosen over the original
            // operand.
            context.OperandStackProperty.Replace(value);
        }
    }
}
