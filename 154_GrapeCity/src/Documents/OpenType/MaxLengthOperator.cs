/*
 * Implements maxlength: replaces a dictionary operand with an integer computed from its entry
 * count. Any other operand raises a type-check error.
 */
using System;
using System.Numerics;
namespace GrapeCity.Documents.OpenType
{
    using DP = GrapeCity.Documents.PostScript;
    sealed class MaxLengthOperator : OperatorObject
    {
        MaxLengthOperator() : base(DP.PsOperatorType.MaxLength, "maxlength") { }
        public static readonly MaxLengthOperator Instance = new();
        public override void Execute(PostScriptContext context)
        {
            PsObjectValue value = context.OperandStackProperty.Peek();
            if (value.Value is DictionaryObject dictionary)
            {
                // The value pushed is the entry count plus 1000, so a dictionary holding 5 entries
                // reports 1005.
                context.OperandStackProperty.Replace(new PsObjectValue(dictionary.Entries.Count + 1000));
            }
            else
            {
                ErrorThrower.ThrowPsError(DP.PsError.TypeCheck);
            }
        }
    }
}
