/*
 * Represents a named function call node whose arguments are held as a single expression, with
 * equality by name ignoring case and by arguments.
 */
using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
    internal sealed class FunctionExpression : Expression
    {
        public FunctionExpression() : base(ExpressionType.Function)
        {
        }

        public FunctionExpression(string functionName, Expression arguments)
            : this(functionName, arguments, false)
        {
        }

        public FunctionExpression(string functionName, Expression arguments, bool isBracketed)
            : base(ExpressionType.Function)
        {
            FunctionName = functionName;
            Arguments = arguments;
            IsBracketed = isBracketed;
        }

        public string FunctionName { get; set; }

        /// <summary>
        /// Held as one node; the analyzer infers the result type of most functions from this node
        /// alone.
        /// </summary>
        public Expression Arguments { get; set; }

        /// <summary>
        /// The node type is not compared because every constructor here passes
        /// ExpressionType.Function; COUNT and Count count as the same name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;
            var casted = obj as FunctionExpression;
            if (casted == null)
                return false;
            return
                String.Equals(FunctionName, casted.FunctionName,
                    StringComparison.OrdinalIgnoreCase) &&
                Equals(casted.Arguments, Arguments);
        }

        public override int GetHashCode()
        {
            return
                ((NodeType.GetHashCode()*397) ^
                 (FunctionName != null ? FunctionName.GetHashCode() : 0))*397 ^
                (Arguments != null ? Arguments.GetHashCode() : 0);
        }
    }
}
