/*
 * Extension helpers that write a token's call arguments and argument groups as parenthesized,
 * comma-separated lists; FunctionToken and NameToken call them. Each call argument goes through
 * WriteArgument, which skips null or omitted arguments but keeps their comma slots.
 */
namespace GrapeCity.Documents.Excel
{
    static internal class TokenWriter
    {
        internal static void WriteArgumentGroups(this FormulaToken2 formulaOperator, FragmentBuilder sb, FormulaCell context)
        {
            // Each group writes only its own Arguments, not the group token itself, so a group
            // holding 1 and 2 followed by a group holding 3 gives (1,2)(3). A null entry leaves an
            // empty slot.
            if (formulaOperator.ArgumentGroups.Count > 0)
            {
                foreach (var area in formulaOperator.ArgumentGroups)
                {
                    bool isFirst = true;
                    sb.AppendString("(");
                    foreach (var parm in area.Arguments)
                    {
                        if (isFirst == false)
                            sb.AppendString(",");
                        if (parm != null)
                            parm.Write(sb, context);
                        isFirst = false;
                    }
                    sb.AppendString(")");
                }
            }
        }

        internal static void WriteArguments(this FormulaToken2 formulaOperator, FragmentBuilder sb, FormulaCell context, int paramCount)
        {
            sb.AppendString("(");
            bool isFirst = true;
            // Only the first paramCount arguments are written. paramCount must not exceed the
            // argument count, or the list index throws, and zero gives (). An omitted middle
            // argument gives IF(A1,,1).
            for (int i = 0; i < paramCount; i++)
            {
                var parm = formulaOperator.Arguments[i];
                if (isFirst == false)
                    sb.AppendString(",");
                WriteArgument(sb, context, parm);
                isFirst = false;
            }
            sb.AppendString(")");
        }

        /// <summary>
        /// Writes a potential implicit-intersection operator higher up in the AST. 
        /// If the node is created forcibly via conversion there needs to be a @ if the context is more narrow
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="context"></param>
        /// <param name="parm"></param>
        private static void WriteArgument(FragmentBuilder sb, FormulaCell context, FormulaToken2 parm)
        {
            if (parm == null || parm.IsOmitted)
                return;

            // The @ path needs all three conditions: an implicit operand, a volatile context and
            // format 0.
            if (parm.IsImplicit && context.IsVolatile && context.Format == 0)
            {
                sb.AppendString("@");

                if (parm is FunctionToken && (parm as FunctionToken).IsOperator)
                {
                    sb.AppendString("(");
                    parm.Write(sb, context);
                    sb.AppendString(")");
                }
                else
                {
                    parm.Write(sb, context);
                }
            }
            else
            {
                parm.Write(sb, context);
            }
        }
    }
}
