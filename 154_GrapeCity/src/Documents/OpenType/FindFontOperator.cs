/*
 * Implements findfont by looking up the font key on top of the stack in the context's secondary
 * dictionary and replacing the key with the font found there.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class FindFontOperator : OperatorObject
    {
        private FindFontOperator()
            : base(PsOperatorType.FindFont, "findfont")
        {
        }

        public static readonly FindFontOperator FindFontOperatorInstance = new FindFontOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var o = ctx.OperandStackProperty.Peek();
            PsObject key = o.Value;
            if (o.ObjectType == PsObjectType.String)
            {
                // A string key is turned into its name object so it matches entries stored under
                // names.
                key = ctx.FindNameFromString((StringObject)key);
            }
            else if (o.ObjectType == default)
            {
                ErrorThrower.ThrowPsError(PsError.TypeCheck);
            }

            // A key with no entry is reported as an invalid font.
            if (ctx.SecondaryDictionaryProperty.Entries.TryGetValue(key, out PsObjectValue font))
                ctx.OperandStackProperty.Replace(font);
            else
                ErrorThrower.ThrowPsError(PsError.InvalidFont);
        }
    }
}
