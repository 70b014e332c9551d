/*
 * Implements forall: it pops a procedure and a container, then runs the procedure once per array
 * element, dictionary entry or string byte, pushing the element first each time. Each loop is
 * bracketed by PushExecDepth and PopExecDepth on the context. A true result from ExecuteRange
 * stops the loop early.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class ForAllOperator : OperatorObject
    {
        private ForAllOperator()
            : base(PsOperatorType.ForAll, "forall")
        {
        }

        public static readonly ForAllOperator ForAllOperatorInstance = new ForAllOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var os = ctx.OperandStackProperty;
            var o2 = os.Pop();
            var proc = o2.Value as ProcedureObject;
            // The procedure is checked before the container is popped, so a bad procedure leaves
            // the container on the stack.
            if (proc == null)
                ErrorThrower.ThrowPsError(PsError.TypeCheck);

            var o1 = os.Pop();
            switch (o1.ObjectType)
            {
                case PsObjectType.Array:
                    {
                        var array = (ArrayObject)o1.Value;
                        // For arrays the Type member is the element count; an empty array returns
                        // with both operands already gone and nothing run.
                        if (array.Type == 0)
                            return;

                        var dict = array.Elements;
                        int pos = array.Offset;
                        // The loop tests for the end only after running the body, which is why the
                        // empty case has to return above.
                        int end = pos + array.Type;

                        ctx.PushExecDepth();
                        for (; ;)
                        {
                            os.Push(dict[pos]);
                            // The procedure's own Elements range is executed directly rather than
                            // through ExecuteProcedure.
                            if (ctx.ExecuteRange(proc.Elements, proc.Offset, proc.Offset + proc.Type))
                                break;
                            if (++pos >= end)
                                break;
                        }
                        ctx.PopExecDepth();
                        break;
                    }
                case PsObjectType.Dictionary:
                    {
                        var dict = ((DictionaryObject)o1.Value).Entries;
                        if (dict.Count == 0)
                            return;

                        PsObjectValue[] procValues = proc.Elements;
                        int procFirst = proc.Offset;
                        int procEnd = procFirst + proc.Type;

                        ctx.PushExecDepth();
                        foreach (var e in dict)
                        {
                            // Each entry pushes its key, wrapped as an object, and then its value,
                            // so the procedure finds the value on top; entries come in the
                            // dictionary's enumeration order.
                            os.Push(new PsObjectValue(e.Key));
                            os.Push(e.Value);
                            if (ctx.ExecuteRange(procValues, procFirst, procEnd))
                                break;
                        }
                        ctx.PopExecDepth();
                        break;
                    }
                case PsObjectType.String:
                    {
                        var str = (StringObject)o1.Value;
                        if (str.Length == 0)
                            return;

                        byte[] dict = str.Bytes;
                        // For strings Type is the start offset into Bytes and Length is the count;
                        // a string with bytes 65 66 pushes the integers 65 and then 66.
                        int pos = str.Type;
                        int end = pos + str.Length;

                        PsObjectValue[] procValues = proc.Elements;
                        int procFirst = proc.Offset;
                        int procEnd = procFirst + proc.Type;

                        ctx.PushExecDepth();
                        for (; ; )
                        {
                            os.Push(new PsObjectValue((int)dict[pos]));
                            if (ctx.ExecuteRange(procValues, procFirst, procEnd))
                                break;
                            if (++pos >= end)
                                break;
                        }
                        ctx.PopExecDepth();
                        break;
                    }
                default:
                    // A container of any other type is a type error.
                    ErrorThrower.ThrowPsError(PsError.TypeCheck);
                    break;
            }

        }
    }
}
