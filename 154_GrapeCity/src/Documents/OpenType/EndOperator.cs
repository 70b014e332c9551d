/*
 * Implements end: it pops the dictionary stack and makes the new top the current dictionary,
 * falling back to the primary dictionary once the stack is empty.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class EndOperator : OperatorObject
    {
        private EndOperator()
            : base(PsOperatorType.End, "end")
        {
        }

        public static readonly EndOperator EndOperatorInstance = new EndOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var dstack = ctx.DictionaryStackProperty;
            int i0 = dstack.Count - 1;
            if (i0 >= 0)
            {
                dstack.RemoveAt(i0);
                // With three entries, index 2 is removed and entry 1 becomes current; with one
                // entry, the primary dictionary takes over.
                ctx.CurrentDictionaryProperty = (i0 == 0) ? ctx.PrimaryDictionaryProperty : dstack[i0 - 1];
            }
            else
                ErrorThrower.ThrowPsError(PsError.DictStackUnderflow);
        }
    }
}
