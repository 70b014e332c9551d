/*
 * Represents a node in an expression tree that holds an operator and up to two operand nodes, and
 * rebuilds its source text from that tree. The constructor stores the operands and the operator,
 * then regenerates the text only when none was supplied. GenerateExpressionString recurses into
 * each operand's own GenerateExpressionString, so a whole subtree is rendered fully parenthesized.
 * Equality and hashing rest on the operator and the operands, not on this node's Expression text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
    [Serializable]
    internal sealed class CompoundExpressionInfo : ExpressionInfo
    {
        /// <summary>
        /// A null or empty expression triggers regeneration from the tree. Any other text is kept
        /// as given, even if it differs from what the tree would print.
        /// </summary>
        internal CompoundExpressionInfo(string expression, ExpressionResultType resultType,
            ExpressionInfo infoLeft, ExpressionInfo infoRight,
            OperatorType operatorType) : base(expression, resultType)
        {
            InfoLeft = infoLeft;
            InfoRight = infoRight;
            OperatorType = operatorType;
            // The operands and OperatorType must already be assigned at this point, because
            // generation reads them.
            if (string.IsNullOrEmpty(expression))
                Expression = GenerateExpressionString();
        }

        public ExpressionInfo InfoLeft { get; private set; }
        public ExpressionInfo InfoRight { get; private set; }
        public OperatorType OperatorType { get; private set; }
        /// <summary>
        /// Nulls are filtered out, so a unary node yields only its right operand and code that
        /// walks the tree never sees a null child.
        /// </summary>
        internal override IEnumerable<ExpressionInfo> Children()
            => new[] { InfoLeft, InfoRight }.Where(x => x != null);

        /// <summary>
        /// A node is constant when each of its non-null operands is constant. With no operands at
        /// all, All returns true.
        /// </summary>
        public override bool IsConstant => Children().All(t => t.IsConstant);

        /// <summary>
        /// Writes the result into Expression as a side effect as well as returning it. For example,
        /// Plus with operands that render as a and 1 gives (a + 1), and a Negate wrapped around
        /// that gives (-(a + 1)). The parentheses around every node keep precedence explicit
        /// without any precedence table.
        /// </summary>
        internal override string GenerateExpressionString()
        {
            switch (OperatorType)
            {
                // The three unary cases read only InfoRight, so InfoLeft may be null for them.
                case OperatorType.UnaryPlus:
                    this.Expression = $"(+{InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Negate:
                    this.Expression = $"(-{InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Not:
                    this.Expression = $"(Not {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Plus:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} + {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Minus:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} - {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Multiply:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} * {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Divide:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} / {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.IntegralDivide:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} \\ {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Concatenate:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} & {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.ShiftLeft:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} << {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.ShiftRight:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} >> {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Power:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} ^ {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Modulus:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} Mod {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Or:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} Or {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.OrElse:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} OrElse {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.And:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} And {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.AndAlso:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} AndAlso {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Xor:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} Xor {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Like:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} Like {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Is:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} Is {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.Equals:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} = {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.NotEquals:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} <> {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.LessThan:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} < {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.LessThanEquals:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} <= {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.GreaterThan:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} > {InfoRight.GenerateExpressionString()})";
                    break;
                case OperatorType.GreaterThanEquals:
                    this.Expression = $"({InfoLeft.GenerateExpressionString()} >= {InfoRight.GenerateExpressionString()})";
                    break;
                // Any OperatorType value without a case throws here. A new operator therefore
                // needs its own case before such nodes can be built without supplied text.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return this.Expression;
        }

        /// <summary>
        /// Returns false for null or for any node that is not compound. Operands are compared with
        /// the static object.Equals, which treats two nulls as equal, so two unary nodes whose
        /// InfoLeft is null can still match.
        /// </summary>
        public override bool Equals(ExpressionInfo expression)
        {
            var info = expression as CompoundExpressionInfo;
            if (info == null)
                return false;

            // Compare only child nodes; expression structure is all we care
            if (OperatorType == info.OperatorType &&
                Equals(InfoLeft, info.InfoLeft) && Equals(InfoRight, info.InfoRight))
                return true;

            return false;
        }

        /// <summary>
        /// Combines the same three members that Equals compares, so equal nodes hash alike. Because
        /// XOR is symmetric, swapping the two operands gives the same hash, which only costs
        /// collisions.
        /// </summary>
        public override int GetHashCode()
        {
            return OperatorType.GetHashCode() ^
                ((InfoLeft != null) ? InfoLeft.GetHashCode() : 0) ^
                ((InfoRight != null) ? InfoRight.GetHashCode() : 0);
        }
    }
}
