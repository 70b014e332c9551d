/*
 * Replaces any operand with a name that identifies its kind, looked up through the context by a
 * fixed type string. The operand is peeked, so Replace leaves exactly one value where it was.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class TypeOperator : OperatorObject
    {
        private TypeOperator() : base(PsOperatorType.Type, "type") { }

        public override void Execute(PostScriptContext context)
        {
            var stack = context.OperandStackProperty;
            var operand = stack.Peek();
            switch (operand.ObjectType)
            {
                case PsObjectType.Null:
                    // FindName resolves each type string to the name object that becomes the
                    // result; the same lookup is repeated in every case.
                    stack.Replace(new PsObjectValue(context.FindName("nulltype")));
                    break;

                case PsObjectType.Mark:
                    stack.Replace(new PsObjectValue(context.FindName("marktype")));
                    break;

                case PsObjectType.Boolean:
                    stack.Replace(new PsObjectValue(context.FindName("booleantype")));
                    break;

                case PsObjectType.Integer:
                    stack.Replace(new PsObjectValue(context.FindName("integertype")));
                    break;

                case PsObjectType.Real:
                    stack.Replace(new PsObjectValue(context.FindName("realtype")));
                    break;

                case PsObjectType.String:
                    stack.Replace(new PsObjectValue(context.FindName("stringtype")));
                    break;

                case PsObjectType.Name:
                    stack.Replace(new PsObjectValue(context.FindName("nametype")));
                    break;

                case PsObjectType.Operator:
                    stack.Replace(new PsObjectValue(context.FindName("operatortype")));
                    break;

                // Procedures and arrays share one type name, so this operator alone cannot tell
                // them apart.
                case PsObjectType.Procedure:
                case PsObjectType.Array:
                    stack.Replace(new PsObjectValue(context.FindName("arraytype")));
                    break;

                case PsObjectType.Dictionary:
                    stack.Replace(new PsObjectValue(context.FindName("dicttype")));
                    break;

                case PsObjectType.File:
                    stack.Replace(new PsObjectValue(context.FindName("filetype")));
                    break;

                // Any kind not listed raises DevBugError rather than a type error, so a new object
                // kind needs its own case here.
                default:
                    ErrorThrower.ThrowPsError(PsError.DevBugError);
                    break;
            }
        }

        public static readonly TypeOperator Instance = new TypeOperator();
    }
}
