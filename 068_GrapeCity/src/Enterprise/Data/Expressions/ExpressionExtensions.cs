using System;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions.Parser.Trees.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.Expressions
{
	/// <summary>
	/// Methods which help you work with <see cref="ExpressionInfo"/> objects.
	/// </summary>
	public static class ExpressionExtensions
	{
		/// <returns><c>true</c> if the expression can be evaluated without errors; otherwise, <c>false</c>.</returns>
		public static bool IsValid(this ExpressionInfo expression)
		{
			// A null expression counts as valid, meaning there is nothing to evaluate.
			if (expression == null)
				return true;

			return expression.Validate().IsValid;
		}

		/// <returns><c>true</c> if the expression is null or empty; otherwise, <c>false</c>.</returns>
		public static bool IsNullOrEmpty(this ExpressionInfo expression)
		{
			return expression == null || expression.Expression == null || expression.IsEmptyString;
		}

		/// <summary>
		/// Rebuilds the tree with empty expression text, calling replacer on each identifier.
		/// isModified becomes true if any identifier changes. Node types not listed here come back
		/// as null.
		/// </summary>
		internal static ExpressionInfo Replace(this ExpressionInfo e, Func<string, string> replacer, ref bool isModified)
		{
			if (e is FunctionExpressionInfo)
			{
				var fe = e as FunctionExpressionInfo;
				var args = new System.Collections.Generic.List<ExpressionInfo>();
				foreach (var child in fe.Arguments)
				{
					args.Add(child.Replace(replacer, ref isModified));
				}
				return new FunctionExpressionInfo("", fe.ResultType, fe.Qualifier, fe.MethodName,
					args.ToArray());
			}
			if (e is ConstantExpressionInfo)
			{
				var ce = e as ConstantExpressionInfo;
				return new ConstantExpressionInfo("", ce.Value, ce.ResultType, ce.IsExpression);
			}
			if (e is IdentifierExpressionInfo)
			{
				var ie = e as IdentifierExpressionInfo;
				var newId = replacer.Invoke(ie.Identifier);
				// replacer is invoked up to three times per identifier, so it should be free of
				// side effects and deterministic.
				isModified |= !string.Equals(newId, ie.Identifier);
				if (!ie.Children().Any())
				{
					return new IdentifierExpressionInfo("", ie.ResultType,
						replacer.Invoke(ie.Identifier));
				}

				return new IdentifierExpressionInfo("", ie.ResultType,
					Replace(ie.Children().First(), replacer, ref isModified),
					replacer.Invoke(ie.Identifier));
			}
			if (e is CompoundExpressionInfo)
			{
				var ce = e as CompoundExpressionInfo;
				return new CompoundExpressionInfo("", ce.ResultType,
					Replace(ce.InfoLeft, replacer, ref isModified),
					Replace(ce.InfoRight, replacer, ref isModified), ce.OperatorType);
			}
			if (e is IntrinsicCastExpressionInfo)
			{
				var ice = e as IntrinsicCastExpressionInfo;
				return new IntrinsicCastExpressionInfo("",
					Replace(ice.Children().First(), replacer, ref isModified), ice.ResultType,
					ice.IntrinsicType);
			}
			if (e is NewExpressionInfo)
			{
				var ne = e as NewExpressionInfo;
				var args = new System.Collections.Generic.List<ExpressionInfo>();
				foreach (var child in ne.Arguments)
				{
					args.Add(child.Replace(replacer, ref isModified));
				}
				return new NewExpressionInfo("", ne.ResultType, ne.QualifierName,
					args.ToArray());
			}
			if (e is NothingExpressionInfo)
			{
				return NothingExpressionInfo.Create();
			}
			return null;
		}

		/// <summary>
		/// Given an identifier, this method will replace it with another string.
		/// </summary>
		/// <param name="originalExpression">The expression to replace an identifier on.</param>
		/// <param name="replacer">This method will be called on each identifier in the expression.</param>
		/// <returns>A new expression with identifiers replaced, or the original expression.</returns>
		/// <remarks>No changes are made to the <paramref name="originalExpression"/> (it may be returned to the caller if no changes are made).</remarks>
		public static ExpressionInfo ReplaceIdentifier(this ExpressionInfo originalExpression, Func<string, string> replacer)
		{
			var isModified = false;
			var replaced = originalExpression.Replace(replacer, ref isModified);
			if (isModified)
				replaced.GenerateExpressionString();
			return isModified ? replaced : originalExpression;
		}

		/// <summary>
		/// Returns a new expression which is the original expression with a "not(" in front
		/// and ")" on the end
		/// </summary>
		/// <param name="originalExpression">the expression</param>
		/// <returns>the new expression</returns>
		/// <exception cref="ArgumentNullException"><paramref name="originalExpression"/> is null.</exception>
		public static ExpressionInfo Not(this ExpressionInfo originalExpression)
		{
			// Throws ArgumentNullException for empty expressions as well as null ones.
			if (originalExpression.IsNullOrEmpty())
				throw new ArgumentNullException(nameof(originalExpression));

			// Not is a unary operator, so the left operand is null and the operand is placed on
			// the right.
			return new CompoundExpressionInfo("", originalExpression.ResultType, null,
				originalExpression, OperatorType.Not);
		}

		/// <summary>
		/// Determines whether the given expression references any of the names provided.
		/// </summary>
		public static bool IsFunc(this ExpressionInfo t, params string[] names)
		{
			var f = t as FunctionExpressionInfo;
			// Only unqualified calls match, and names are compared without regard to case, so
			// "Sum" matches "SUM" but "X.Sum" does not.
			return f != null && f.Qualifier == null &&
				   names.Any(s => string.Equals(f.MethodName, s, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Determines whether the given expression references named identifier name.
		/// </summary>
		public static bool HasRefsToId(this ExpressionInfo expr, string name)
		{
			if (expr == null || !expr.IsExpression)
				return false;
			return expr.Flatten(x => x.Children())
					.Any(x =>
					{
						var id = x as IdentifierExpressionInfo;
						// Unlike IsId, the identifier match here is case-sensitive.
						return id != null && id.Identifier == name;
					});
		}

		/// <returns><c>true</c> if the expression is an identifier with the specified name; otherwise, <c>false</c>.</returns>
		public static bool IsId(this ExpressionInfo e, string name)
		{
			var ei = e as IdentifierExpressionInfo;
			return ei != null && string.Equals(ei.Identifier, name, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Expects an exppresssion of the form
		///  MyRef, RP, RP!DataSource, RP!DataSource.UserName
		///  RP!DataSource.UserName.Value...
		///  But NOT
		///  My_Ref, MyRe.f, Metadatareference, ReferenceMetadata
		/// Ignores case in checking "RP" and "References".
		/// Returns the contents of parameter in the middle between RP! and the next "."
		/// or NULL if the expression is not about the DataSource Reference.
		/// </summary>
		public static ExpressionInfo FindReference(this ExpressionInfo e, string refName)
		{
			var id = e as IdentifierExpressionInfo;
			// Matches an identifier whose qualifier is the reference name, such as RP!DataSource,
			// and returns the inner qualifier.
			if (id != null && id.Qualifier.IsId(refName))
			{
				// RefName.Value or RefName.otherproperties
				return id.Identifier;
			}

			var func = e as FunctionExpressionInfo;
			if (func != null && func.Arguments.Length == 1)
			{
				if (func.Qualifier == null &&
					string.Equals(func.MethodName, refName, StringComparison.OrdinalIgnoreCase))
					// DataSetName(someField)
					return func.Arguments[0];
				// Covers RefName.Fields(x). A bare unqualified identifier argument is unwrapped to
				// its own identifier node.
				if (func.Qualifier.IsId(refName))
				{ // RefName.Fields(someField) or RefName.Fields.Item(someField)
					var arg0 = func.Arguments[0] as IdentifierExpressionInfo;
					if (arg0 != null && arg0.Qualifier == null)
						return arg0.Identifier;
					return func.Arguments[0];
				}
			}
			return null;
		}
	}
}
