/*
 * Replaces a string, array, procedure, dictionary or file operand with a boolean, and gives any
 * other kind a type error. Strings, arrays and procedures always map to FalseValue and files to
 * TrueValue. A dictionary maps to TrueValue only when it is the built-in operator, system or user
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class WcheckOperator : OperatorObject
    {
        private WcheckOperator() : base(PsOperatorType.Wcheck, "wcheck") { }

        public override void Execute(PostScriptContext context)
        {
            var stack = context.OperandStackProperty;
            PsObjectValue operand = stack.Peek();
            switch (operand.ObjectType)
            {
                case PsObjectType.String:
                case PsObjectType.Procedure:
                case PsObjectType.Array:
                    operand = PsObjectValue.FalseValue;
                    break;

                case PsObjectType.Dictionary:
                    var dictionary = operand.Value;
                    // The dictionary is compared by reference against the three static built-ins,
                    // so a different dictionary object with the same entries maps to FalseValue.
                    operand = dictionary != PostScriptContext.OperatorDictionary && dictionary != PostScriptContext.SystemDictionary && dictionary != PostScriptContext.UserDictionary ? PsObjectValue.FalseValue : PsObjectValue.TrueValue;
                    break;

                case PsObjectType.File:
                    operand = PsObjectValue.TrueValue;
                    break;

                default:
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    break;
            }
            stack.Replace(operand);
        }

        public static readonly WcheckOperator Instance = new WcheckOperator();
    }
}
