/*
 * Implements put: pops the value, the index or key, and the target, then stores the value in
 * place. Arrays and procedures take an integer index within their element count and write into
 * their shared backing array. Dictionaries take any non-null key, with strings converted to names,
 * and refuse writes to the three built-in dictionaries. Strings take an integer index and a
 * character code from 0 to 255. Each case returns on success; otherwise control falls through to a
 * type-check error.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class PutOperator : OperatorObject
    {
        PutOperator() : base(DP.PsOperatorType.Put, "put") { }
        public static readonly PutOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            context.OperandStackProperty.Pop3(out PsObjectValue value, out PsObjectValue index, out PsObjectValue target);
            switch (target.ObjectType)
            {
                case DP.PsObjectType.Array:
                    if (index.Value is IntegerObject arrayIndex)
                    {
                        ArrayObject array = (ArrayObject)target.Value;
                        int arrayPosition = arrayIndex.Value;
                        // The bound is the element count held in Type, so a 4-element array
                        // accepts indexes 0 to 3.
                        if (arrayPosition < 0 || arrayPosition >= array.Type)
                        {
                            ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                        }
                        // Offset shifts the index into the backing array, so a view starting at
                        // slot 10 writes index 2 to slot 12.
                        array.Elements[array.Offset + arrayPosition] = value;
                        return;
                    }
                    break;
                case DP.PsObjectType.Procedure:
                    if (index.Value is IntegerObject procedureIndex)
                    {
                        ProcedureObject procedure = (ProcedureObject)target.Value;
                        int procedurePosition = procedureIndex.Value;
                        if (procedurePosition < 0 || procedurePosition >= procedure.Type)
                        {
                            ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                        }
                        procedure.Elements[procedure.Offset + procedurePosition] = value;
                        return;
                    }
                    break;
                case DP.PsObjectType.Dictionary:
                    {
                        if (index.ObjectType != DP.PsObjectType.Null)
                        {
                            PsObject key = index.Value;
                            if (index.ObjectType == DP.PsObjectType.String)
                            {
                                // A string key is replaced by its name object, so it updates the
                                // same entry a name key would.
                                key = context.FindNameFromString((StringObject)key);
                            }
                            DictionaryObject dictionary = (DictionaryObject)target.Value;
                            // Writes to the operator, system or user dictionary raise an
                            // invalid-access error, leaving those shared tables unchanged.
                            if (dictionary == PostScriptContext.OperatorDictionary || dictionary == PostScriptContext.SystemDictionary || dictionary == PostScriptContext.UserDictionary)
                            {
                                ErrorThrower.ThrowPsError(DP.PsError.InvalidAccess);
                            }
                            // The indexer adds a new entry, or overwrites the value of an existing
                            // one under the same key.
                            dictionary.Entries[key] = value;
                            return;
                        }
                        break;
                    }
                case DP.PsObjectType.String:
                    // Control falls to break when either the index or the value is not an integer.
                    if (index.Value is IntegerObject stringIndex)
                        if (value.Value is IntegerObject character
                            )
                        {
                            StringObject text = (StringObject)target.Value;
                            int stringPosition = stringIndex.Value;
                            if (stringPosition < 0 || stringPosition >= text.Length)
                            {
                                ErrorThrower.ThrowPsError(DP.PsError.RangeCheck);
                            }
                            int code = character.Value;
                            // The code must fit in a byte: 65 is stored as it is, while 256 or -1
                            // raises the char-above-255 error.
                            if (code < 0x0 || code >= 0x100)
                            {
                                ErrorThrower.ThrowPsError(DP.PsError.CharAbove255);
                            }
                            // Type is the string's start offset into Bytes, so the byte lands at
                            // Type plus the index.
                            text.Bytes[text.Type + stringPosition] = (byte)code;
                            return;
                        }
                    break;
            }
            ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
        }
    }
}
