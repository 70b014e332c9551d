/*
 * Finds which dictionary defines a key, searching the dictionary stack from top to bottom, then
 * the primary dictionary, then the built-in operator dictionary. A hit replaces the key with a
 * value for that dictionary and pushes a boolean after it; a miss replaces the key with a single
 * boolean.
 */
using System;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class WhereOperator : OperatorObject
    {
        private WhereOperator() : base(PsOperatorType.Where, "where") { }

        public override void Execute(PostScriptContext context)
        {
            var stack = context.OperandStackProperty;
            PsObjectValue keyValue = stack.Peek();
            var key = keyValue.Value;
            if (keyValue.ObjectType == PsObjectType.String)
            {
                // String keys are turned into names first so they match entries stored under
                // names.
                key = context.FindNameFromString((StringObject)key);
            }
            else if (keyValue.ObjectType == PsObjectType.Null)
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }

            var dictionaries = context.DictionaryStackProperty;
            for (int i = dictionaries.Count - 1; i >= 0; i--)
            {
                if (dictionaries[i].Entries.ContainsKey(key))
                {
                    stack.Replace(new PsObjectValue(dictionaries[i]));
                    stack.Push(PsObjectValue.FalseValue);
                    return;
                }
            }

            if (context.PrimaryDictionaryProperty.Entries.ContainsKey(key))
            {
                // For a hit in the primary dictionary, the value placed on the stack is
                // SpecialObjects[3], not a new wrapper of the dictionary.
                stack.Replace(context.SpecialObjects[3]);
                stack.Push(PsObjectValue.FalseValue);
                return;
            }

            if (PostScriptContext.OperatorDictionary.Entries.ContainsKey(key))
            {
                stack.Replace(PostScriptContext.OperatorDictionaryObject);
                stack.Push(PsObjectValue.FalseValue);
                return;
            }

            stack.Replace(PsObjectValue.TrueValue);
        }

        public static readonly WhereOperator Instance = new WhereOperator();
    }
}
