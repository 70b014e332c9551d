using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions.Parser;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.Expressions
{
    /// <summary>
    /// Extension methods for dealing with ExpressionInfos
    /// </summary>
    public static class ExpressionExtensions
    {
        /// <summary>
        /// A special convenient method because { null } is valid.
        /// Equivalent to <code>{ e == null || e.Validate().IsValid }</code>
        /// </summary>
        /// <param name="expression">expression object</param>
        /// <returns>true if the expression is null, or if Validate method finds no syntax errors in it</returns>
        public static Boolean IsValid(this ExpressionInfo expression)
        {
            if (expression == null)
                return true;

            return expression.Validate().IsValid;
        }

        /// <summary>
        /// Checks if we have an expression object, and that it has content.
        /// </summary>
        /// <param name="expression">expression object</param>
        /// <returns>true if there's no expression object, or its expression text is null, or it is an empty string</returns>
        public static Boolean IsNullOrEmpty(this ExpressionInfo expression)
        {
            if (expression == null || expression.Expression == null || expression.IsEmptyString)
                return true;

            return false;
        }

		/// <summary>
		/// Rebuilds the tree bottom-up with empty expression text; isModified is only ever set,
		/// never cleared, so one changed identifier anywhere marks the whole result.
		/// </summary>
		internal static ExpressionInfo Replace(this ExpressionInfo e, Func<string, string> replacer, ref bool isModified)
		{
			if (e is FunctionExpressionInfo)
			{
				FunctionExpressionInfo func = e as FunctionExpressionInfo;
				var args = new List<ExpressionInfo>();
				foreach (var item in func.Arguments)
					args.Add(Replace(item, replacer, ref isModified));
				// Empty expression text here is refilled by GenerateExpressionString in
				// ReplaceIdentifier, and only when something changed.
				return new FunctionExpressionInfo("", func.ResultType, func.Qualifier, func.MethodName, args.ToArray());
			}
			else if (e is ConstantExpressionInfo)
			{
				ConstantExpressionInfo constant = e as ConstantExpressionInfo;
				return new ConstantExpressionInfo("", constant.Value, constant.ResultType, constant.IsExpression);
			}
			else if (e is IdentifierExpressionInfo)
			{
				IdentifierExpressionInfo id = e as IdentifierExpressionInfo;
				var replace = replacer(id.Identifier);
				// Ordinal comparison, so a replacer that only changes letter case still counts as
				// a modification.
				isModified |= !string.Equals(replace, id.Identifier);
				// The replacer is called again for the new node, so it should return the same
				// answer for the same input.
				if (!id.Children().Any())
					return new IdentifierExpressionInfo("", id.ResultType, replacer(id.Identifier));
				// Only the first child is carried over; an identifier node is expected to have at
				// most one child.
				return new IdentifierExpressionInfo("", id.ResultType, Replace(id.Children().First(), replacer, ref isModified), replacer(id.Identifier));
			}
			else if (e is CompoundExpressionInfo)
			{
				CompoundExpressionInfo c = e as CompoundExpressionInfo;
				return new CompoundExpressionInfo("", c.ResultType, Replace(c.InfoLeft, replacer, ref isModified), Replace(c.InfoRight, replacer, ref isModified), c.OperatorType);
			}
			else if (e is IntrinsicCastExpressionInfo)
			{
				IntrinsicCastExpressionInfo ie = e as IntrinsicCastExpressionInfo;
				return new IntrinsicCastExpressionInfo("", Replace(ie.Children().First(), replacer, ref isModified), ie.ResultType, ie.IntrinsicType);
			}
			else if (e is NewExpressionInfo)
			{
				NewExpressionInfo ne = e as NewExpressionInfo;
				var args = new List<ExpressionInfo>();
				foreach (var item in ne.Arguments)
					args.Add(Replace(item, replacer, ref isModified));
				return new NewExpressionInfo("", ne.ResultType, ne.QualifierName, args.ToArray());
			}
			else if (e is NothingExpressionInfo)
				return NothingExpressionInfo.Create();

			// Any node kind not listed above yields null, so a parent built from it receives a
			// null child.
			return null;
		}

		/// <summary>
		/// Replaces all identifiers with what the replacer tells us ({id} when no replacement found).
		/// </summary>
		/// <param name="originalExpression">Original expression</param>
		/// <param name="replacer">Function to replace names</param>
		/// <returns>An ExpressionInfo with replaced identifiers</returns>
		public static ExpressionInfo ReplaceIdentifier(this ExpressionInfo originalExpression, Func<string, string> replacer)
		{
			var modified = false;
			// The rebuilt copy is made even when nothing changed; it is thrown away in that case.
			var replace = originalExpression.Replace(replacer, ref modified);
			if (modified)
				replace.GenerateExpressionString();
			// An unchanged expression comes back as the same instance, keeping its original text
			// and formatting.
			return modified ? replace : originalExpression;
		}

		/// <summary>
		/// Get the Not(...) expression.
		/// </summary>
		/// <param name="originalExpression">expression to negate</param>
		/// <returns>a unary Not expression wrapping the original expression</returns>
		public static ExpressionInfo Not(this ExpressionInfo originalExpression)
        {
            if (originalExpression.IsNullOrEmpty())
                throw new ArgumentNullException(nameof(originalExpression));

            // A unary Not is written as a compound with a null left operand and the operand on the
            // right.
            var unary_not = new CompoundExpressionInfo(
                expression: "",
                result: originalExpression.ResultType,
                left: null,
                right: originalExpression,
                op: OperatorType.Not);

            return unary_not;
        }

        /// <summary>
        /// Check if we have a function and the name of the function we're looking for.
        /// </summary>
        /// <param name="t">expression being checked for a function reference</param>
        /// <param name="names">list of possible function names</param>
        /// <returns>true if this expression is an unqualified call to one of the given functions</returns>
        public static Boolean IsFunc(this ExpressionInfo t, params String[] names)
		{
			var func = t as FunctionExpressionInfo;
			// Qualified calls never match, and the name comparison ignores case.
			return func != null && func.Qualifier == null && names.Any(s => string.Equals(func.MethodName, s, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Case-sensitive, unlike IsId; returns false for null or non-expression values and
		/// searches every nested node.
		/// </summary>
		public static bool HasRefsToId(this ExpressionInfo expr, string name)
		{
			return expr != null && expr.IsExpression && expr.Flatten(x => x.Children()).Any(x => x is IdentifierExpressionInfo && (x as IdentifierExpressionInfo).Identifier == name);
		}

		public static bool IsId(this ExpressionInfo e, string name)
		{
			// Only the node itself is checked, not its children, and the comparison ignores case.
			return e is IdentifierExpressionInfo && string.Equals((e as IdentifierExpressionInfo).Identifier, name, StringComparison.OrdinalIgnoreCase);
		}
	}
}
