/*
 * Implements exec: it pops one object and runs it according to its kind. Procedures are handed to
 * the context, operators are executed directly, names are resolved first, and strings go through
 * the context's string executor.
 */
using GrapeCity.Documents.PostScript;

namespace GrapeCity.Documents.OpenType
{
    internal class ExecOperator : OperatorObject
    {
        private ExecOperator()
            : base(PsOperatorType.Exec, "exec")
        {
        }

        public static readonly ExecOperator ExecOperatorInstance = new ExecOperator();

        public override void Execute(PostScriptContext ctx)
        {
            var o = ctx.OperandStackProperty.Pop();
            if (o.ObjectType == PsObjectType.Procedure)
            {
                ctx.ExecuteProcedure((ProcedureObject)o.Value);
                return;
            }

            if (o.ObjectType == PsObjectType.Operator)
            {
                ((OperatorObject)o.Value).Execute(ctx);
                return;
            }

            // An object whose TokenType is the default value is pushed back unchanged instead of
            // being run.
            if (o.TokenType == default)
            {
                ctx.OperandStackProperty.Push(o);
                return;
            }

            if (o.ObjectType == PsObjectType.Name)
            {
                // A name is replaced by the object it is bound to, and that object then goes
                // through the procedure, operator or push checks below.
                o = ctx.LookupName((NameObject)o.Value);
                if (o == null)
                    ErrorThrower.ThrowPsError(PsError.Undefined);
            }
            else if (o.ObjectType == PsObjectType.String)
            {
                ctx.ExecuteString((StringObject)o.Value);
                return;
            }
            else
                return;

            if (o.ObjectType == PsObjectType.Procedure)
            {
                ctx.ExecuteProcedure((ProcedureObject)o.Value);
                return;
            }

            if (o.ObjectType == PsObjectType.Operator)
            {
                ((OperatorObject)o.Value).Execute(ctx);
                return;
            }

            // A bound value that is neither a procedure nor an operator is pushed as the result.
            ctx.OperandStackProperty.Push(o);

        }
    }
}
