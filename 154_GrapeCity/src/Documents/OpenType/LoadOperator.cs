/*
 * Implements load: replaces the top operand, used as a key, with the value it resolves to. The
 * dictionary stack is searched from its last entry down, and if nothing matches the context's
 * primary dictionary is tried. Name keys with negative hash codes can also be resolved from the
 * context's special or reserved object tables. String keys become names first, a null key raises a
 * type-check error, and a key found nowhere raises undefined.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class LoadOperator : OperatorObject
    {
        LoadOperator() : base(DP.PsOperatorType.Load, "load") { }
        public static readonly LoadOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue value = context.OperandStackProperty.Peek();
            if (value.ObjectType != DP.PsObjectType.Null)
            {
                PsObject key = value.Value;
                if (value.ObjectType == DP.PsObjectType.String)
                {
                    key = context.FindNameFromString((StringObject)key);
                }
                PsObjectValue found = null;
                List<DictionaryObject> dictionaries = context.DictionaryStackProperty;
                // nameCode stays 0 for keys that are not names, so the negative-hash branches
                // below apply to names only.
                int nameCode = 0;
                if (key.Type == DP.PsObjectType.Name)
                {
                    nameCode = ((NameObject)key).Hash;
                }
                for (int index = dictionaries.Count - 1; index >= 0; index--)
                {
                    if (dictionaries[index].Entries.TryGetValue(key, out found))
                    {
                        // A name with hash -1 to -10 found in the operator dictionary yields the
                        // context's own special object instead of the stored entry: -1 maps to
                        // index 0 and -10 to index 9.
                        if (nameCode < 0 && nameCode >= -10 && dictionaries[index] == PostScriptContext.OperatorDictionary)
                        {
                            found = context.SpecialObjects[-(nameCode + 1)];
                        }
                        context.OperandStackProperty.Replace(found);
                        return;
                    }
                }
                Dictionary<PsObject, PsObjectValue> primary = context.PrimaryDictionaryProperty.Entries;
                // The fallback runs when the primary dictionary is empty or lacks the key.
                if (primary.Count == 0 || primary.TryGetValue(key, out found) == false)
                {
                    if (nameCode < 0)
                    {
                        if (nameCode < -10)
                        {
                            // Hashes below -10 index the shared reserved table after the first ten
                            // codes are removed, so -11 maps to index 0 and -12 to index 1.
                            found = PostScriptContext.ReservedObjects[-(nameCode + 10 + 1)];
                        }
                        else
                        {
                            found = context.SpecialObjects[-(nameCode + 1)];
                        }
                    }
                }
                // found is null here when every lookup failed, because each failed TryGetValue
                // sets it to its default.
                if (found != null)
                {
                    context.OperandStackProperty.Replace(found);
                    return;
                }
                ErrorThrower.ThrowPsError(DP.PsError.Undefined);
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
        }
    }
}
