/*
 * Removes a key from a given dictionary. It pops the key and the dictionary, converts a string key
 * to its name, and removes it from Entries. The built-in operator, system and user dictionaries,
 * null keys and non-dictionary operands are all refused with errors.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class UndefOperator : OperatorObject
    {
        private UndefOperator() : base(PsOperatorType.Undef, "undef") { }

        public override void Execute(PostScriptContext context)
        {
            PsObjectValue key;
            PsObjectValue dictionaryValue;
            context.OperandStackProperty.Pop2(out key, out dictionaryValue);
            var dictionary = dictionaryValue.Value as DictionaryObject;
            if (dictionary != null)
            {
                if (key.ObjectType != PsObjectType.Null)
                {
                    // Refusing these three dictionaries stops script code from deleting their
                    // predefined bindings.
                    if (dictionary == PostScriptContext.OperatorDictionary || dictionary == PostScriptContext.SystemDictionary || dictionary == PostScriptContext.UserDictionary)
                    {
                        ErrorThrower.ThrowPsError(PsError.InvalidAccess);
                    }

                    if (key.ObjectType == PsObjectType.String)
                    {
                        // String keys are mapped to names first, so a string and the name with the
                        // same text remove the same entry.
                        dictionary.Entries.Remove(context.FindNameFromString((StringObject)key.Value));
                    }
                    else
                    {
                        dictionary.Entries.Remove(key.Value);
                    }
                }
                else
                {
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                }
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }

        public static readonly UndefOperator Instance = new UndefOperator();
    }
}
