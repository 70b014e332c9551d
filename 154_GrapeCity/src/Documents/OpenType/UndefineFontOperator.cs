/*
 * Pops a key and removes the matching entry from the context's secondary dictionary, converting a
 * string key to a name first. A null key raises a type error.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class UndefineFontOperator : OperatorObject
    {
        private UndefineFontOperator() : base(PsOperatorType.UndefineFont, "undefinefont") { }

        public override void Execute(PostScriptContext context)
        {
            var stack = context.OperandStackProperty;
            PsObjectValue key = stack.Pop();
            if (key.ObjectType == PsObjectType.String)
            {
                // A string key goes through FindNameFromString so that it matches an entry stored
                // under the corresponding name object.
                context.SecondaryDictionaryProperty.Entries.Remove(context.FindNameFromString((StringObject)key.Value));
            }
            else
            {
                if (key.ObjectType != PsObjectType.Null)
                {
                    context.SecondaryDictionaryProperty.Entries.Remove(key.Value);
                }
                else
                {
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                }
            }
        }

        public static readonly UndefineFontOperator Instance = new UndefineFontOperator();
    }
}
