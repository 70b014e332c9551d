/*
 * Wraps an expression in parentheses. The value kind, result kind, volatility and array flags all
 * read from and write to the first child. With no children, the getters fall back to None or false
 * and the setters do nothing. WriteTo prints "(", every non-null child in order with no separator,
 * then ")".
 */
using System;
using R = GrapeCity.Documents.Excel.Template.ValueKindMask;

namespace GrapeCity.Documents.Excel.Template
{
    internal class ParenthesizedExpression : Expr
    {
        /// <summary>
        /// Only Children[0] is consulted, so later children never affect the reported kind.
        /// </summary>
        public override ValueKindMask ValueType {
            get {
                if (Children.Count > 0)
                    return Children[0].ValueType;
                else
                    return R.None;
            }
            set {
                if (Children.Count > 0)
                    Children[0].ValueType = value;
            }
        }
        public override ValueKindMask ResultType {
            get {
                if (Children.Count > 0)
                    return Children[0].ResultType;
                else
                    return R.None;
            }
            set {
                if (Children.Count > 0)
                    Children[0].ResultType = value;
            }
        }
        public override bool IsVolatile {
            get {
                return Children.Count > 0 && Children[0].IsVolatile;
            }
            set {
                if (Children.Count > 0)
                    Children[0].IsVolatile = value;
            }
        }
        public override bool IsArray {
            get {
                return Children.Count > 0 && Children[0].IsArray;
            }
            set {
                if (Children.Count > 0)
                    Children[0].IsArray = value;
            }
        }
        public override Expr Clone()
        {
            return new ParenthesizedExpression();
        }

        public override void WriteTo(FormulaWriter writer, FormulaContext context)
        {
            writer.Write("(");
            foreach (Expr o in Children)
            {
                if (o != null)
                {
                    o.WriteTo(writer, context);
                }
            }
            writer.Write(")");
        }
    }
}
