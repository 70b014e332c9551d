/*
 * Maps a reference kind to its collection name and recognises three syntactic forms of reference
 * into that collection. It returns the part that names the member, or null when the expression
 * matches none of the forms.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	public static class ExpressionHelperReports
	{
		public static ExpressionInfo ResolveFieldReference(this ExpressionInfo expression)
		{
			return ResolveRef(expression, ExpressionReferenceType.Fields);
		}

		public static ExpressionInfo ResolveRef(ExpressionInfo e, ExpressionReferenceType type)
		{
			string qualifier;
			switch (type)
			{
				case ExpressionReferenceType.ReportItems:
					qualifier = "ReportItems";
					break;
				case ExpressionReferenceType.DataSet:
					qualifier = "DataSets";
					break;
				case ExpressionReferenceType.DataSource:
					qualifier = "DataSources";
					break;
				case ExpressionReferenceType.Fields:
					qualifier = "Fields";
					break;
				case ExpressionReferenceType.Parameters:
					qualifier = "Parameters";
					break;
				default:
					// Any ExpressionReferenceType not listed above throws.
					throw new ArgumentOutOfRangeException(nameof(type));
			}

			// Qualified identifier form: when the qualifier is the collection id, the identifier
			// part is the member name.
			if (e is IdentifierExpressionInfo idExpr && idExpr.Qualifier.IsId(qualifier))
				return idExpr.Identifier;

			// Only calls with exactly one argument are treated as member lookups.
			if (e is FunctionExpressionInfo fx && fx.Arguments.Length == 1)
			{
				// Unqualified call named after the collection, compared case-insensitively: the
				// single argument is the member.
				if (fx.Qualifier == null && string.Equals(fx.MethodName, qualifier, StringComparison.OrdinalIgnoreCase))
					return fx.Arguments[0];
				// Call qualified by the collection id: a bare unqualified identifier argument is
				// unwrapped to its identifier, and any other argument is returned as it is.
				if (fx.Qualifier.IsId(qualifier))
				{
					var arg = fx.Arguments[0] as IdentifierExpressionInfo;
					if (arg != null && arg.Qualifier == null)
						return arg.Identifier;
					return fx.Arguments[0];
				}
			}
			return null;
		}
	}
}
