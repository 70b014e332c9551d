/*
 * Renders a SUM attribute by wrapping the operand text on the stack in a SUM call.
 */
using System.Globalization;
using System.Text;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
    internal class SumAttrToken : AttrToken
    {
        public SumAttrToken()
            : base(AttrType.Sum)
        {
        }

        /// <summary>
        /// "SUM(" goes in first and the whitespace is then inserted ahead of it. For example,
        /// "A1:A3" with a leading space and no trailing runs becomes " SUM(A1:A3)".
        /// </summary>
        override public void EvaluateString(EvaluationContext context, CultureInfo culture)
        {
            StringBuilder s = (StringBuilder)context.Stack.Pop();
            s.Insert(0, "SUM(");
            s.Insert(0, PreString);
            s.Append(PostString);
            s.Append(")");
            context.Stack.Push(s);
        }

        override public string GetName(CultureInfo culture)
        {
            return "SUM";
        }
    }
}
