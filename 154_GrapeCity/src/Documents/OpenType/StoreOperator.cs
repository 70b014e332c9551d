/*
 * Assigns a value to a key in the first dictionary that already defines it. It searches the
 * dictionary stack from top to bottom and then the primary dictionary; if none defines the key,
 * the key is added to the current dictionary. String keys are converted to names first, and the
 * built-in operator, system and user dictionaries are refused.
 */
using System;
using System.Numerics;
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class StoreOperator : OperatorObject
    {
        private StoreOperator() : base(PsOperatorType.Store, "store") { }

        public override void Execute(PostScriptContext context)
        {
            PsObjectValue value;
            PsObjectValue keyValue;
            context.OperandStackProperty.Pop2(out value, out keyValue);
            if (keyValue.ObjectType != PsObjectType.Null)
            {
                var key = keyValue.Value;
                if (keyValue.ObjectType == PsObjectType.String)
                {
                    key = context.FindNameFromString((StringObject)key);
                }

                var dictionaries = context.DictionaryStackProperty;
                // The loop runs from the highest index down, so an inner definition shadows an
                // outer one and only the topmost match is updated.
                for (int i = dictionaries.Count - 1; i >= 0; i--)
                {
                    var dictionary = dictionaries[i];
                    if (dictionary.Entries.ContainsKey(key))
                    {
                        if (dictionary == PostScriptContext.OperatorDictionary || dictionary == PostScriptContext.SystemDictionary || dictionary == PostScriptContext.UserDictionary)
                        {
                            ErrorThrower.ThrowPsError(PsError.InvalidAccess);
                        }

                        dictionary.Entries[key] = value;
                        return;
                    }
                }
                var primaryEntries = context.PrimaryDictionaryProperty.Entries;
                if (primaryEntries.ContainsKey(key))
                {
                    primaryEntries[key] = value;
                    return;
                }

                var name = key as NameObject;
                // A new name key with a negative Hash is refused instead of being added to the
                // current dictionary.
                if (name != null && name.Hash < 0)
                {
                    ErrorThrower.ThrowPsError(PsError.InvalidAccess);
                }

                context.CurrentDictionaryProperty.Entries[key] = value;
            }
            else
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }
        }

        public static readonly StoreOperator Instance = new StoreOperator();
    }
}
