/*
 * Static helpers that inspect and rewrite report expression trees built from ExpressionInfo nodes.
 * The rewriters ReplaceFields and ReplaceRowNumber recurse through function, compound and cast
 * nodes and rebuild each visited node with its rewritten children, so the input tree is never
 * modified. The detectors flatten a tree with Flatten over Children() and test each node with
 * small matchers: IsFunc, IsPropertyRef, IsId and HasRefsToId. Reference extraction maps an
 * ExpressionReferenceType to a collection name and pulls the referenced item names out of
 * identifier or single-argument function nodes. Name matching ignores case, except where a comment
 * below says otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.Enterprise.Data.DataEngine.Expressions
{
	public static class ExpressionHelperReports
	{
		/// <summary>
		/// Hands each constant-named field reference to replaceField together with that name, and
		/// splices the returned node in where the reference stood. A null expression yields null,
		/// which lets a function with no qualifier be rebuilt with a null qualifier. Node kinds not
		/// handled by the switch are returned as they are, without visiting their children.
		/// </summary>
		public static ExpressionInfo ReplaceFields(ExpressionInfo expression, Func<ExpressionInfo, string, ExpressionInfo> replaceField)
		{
			if (expression == null)
				return null;
			if (replaceField == null)
				throw new ArgumentNullException(nameof(replaceField));
			switch (expression)
			{
				case FunctionExpressionInfo function:
					// The Fields-call form is recognised only when there is no method name, the
					// qualifier is the identifier "Fields" and the first argument is constant.
					// Otherwise the node is rebuilt, so any nested references are still replaced.
					if (string.IsNullOrEmpty(function.MethodName))
					{
						if (function.Qualifier is IdentifierExpressionInfo qualifier && string.Equals(qualifier.Identifier, "Fields", StringComparison.OrdinalIgnoreCase) &&
							function.Arguments.Length > 0 && function.Arguments[0].IsConstant)
							return replaceField(function, function.Arguments[0].EvalConstString());
					}
					var qual = ReplaceFields(function.Qualifier, replaceField);
					var args = function.Arguments.Select(a => ReplaceFields(a, replaceField));
					return new FunctionExpressionInfo(
						"",
						function.ResultType,
						qual,
						function.MethodName,
						args.ToArray());
				case CompoundExpressionInfo compound:
					var left = ReplaceFields(compound.InfoLeft, replaceField);
					var right = ReplaceFields(compound.InfoRight, replaceField);
					return new CompoundExpressionInfo(
						"",
						compound.ResultType,
						left,
						right,
						compound.OperatorType);
				case IntrinsicCastExpressionInfo cast:
					var val = ReplaceFields(cast.Value, replaceField);
					return new IntrinsicCastExpressionInfo(
						"",
						val,
						cast.ResultType,
						cast.IntrinsicType);
				case IdentifierExpressionInfo identifier:
					// A "Value" identifier on a constant-named field reference is replaced as a
					// whole, so the callback receives the outer identifier node and not the bare
					// reference.
					if (identifier.Qualifier is FieldReferenceExpression fieldQualifier && fieldQualifier.FieldName.IsConstant && string.Equals(identifier.Identifier, "Value", StringComparison.OrdinalIgnoreCase))
						return replaceField(identifier, fieldQualifier.FieldName.EvalConstString());
					var identifierQual = ReplaceFields(identifier.Qualifier, replaceField);
					return new IdentifierExpressionInfo(
						"",
						identifier.ResultType,
						identifierQual,
						identifier.Identifier);
				case FieldReferenceExpression fieldReference:
					if (fieldReference.FieldName.IsConstant)
						return replaceField(fieldReference, fieldReference.FieldName.EvalConstString());
					// A field reference whose name is not constant cannot be resolved to a name,
					// so it falls through and is returned unchanged.
					break;
			}
			return expression;
		}

		/// <summary>
		/// Replaces every unqualified RowNumber call with an integer constant. For example, with
		/// rowNumber 7, RowNumber() inside a compound node becomes the constant 7. The call's
		/// arguments are discarded. There is no null guard: null matches no case and is returned as
		/// is. Identifier nodes are not descended into.
		/// </summary>
		public static ExpressionInfo ReplaceRowNumber(ExpressionInfo expression, int rowNumber)
		{
			switch (expression)
			{
				case FunctionExpressionInfo function:
					if (function.Qualifier == null && string.Equals(function.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase))
						return new ConstantExpressionInfo("", rowNumber, ExpressionResultType.Integer, false);
					var qual = ReplaceRowNumber(function.Qualifier, rowNumber);
					var args = function.Arguments.Select(a => ReplaceRowNumber(a, rowNumber));
					return new FunctionExpressionInfo(
						"",
						function.ResultType,
						qual,
						function.MethodName,
						args.ToArray());
				case CompoundExpressionInfo compound:
					var left = ReplaceRowNumber(compound.InfoLeft, rowNumber);
					var right = ReplaceRowNumber(compound.InfoRight, rowNumber);
					return new CompoundExpressionInfo(
						"",
						compound.ResultType,
						left,
						right,
						compound.OperatorType);
				case IntrinsicCastExpressionInfo cast:
					var val = ReplaceRowNumber(cast.Value, rowNumber);
					return new IntrinsicCastExpressionInfo(
						"",
						val,
						cast.ResultType,
						cast.IntrinsicType);
			}
			return expression;
		}

		public static bool ContainsRowNumber(ExpressionInfo expression)
		{
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;
			return expression
				.Flatten(t => t.Children())
				.Any(t => IsFunc(t, "RowNumber"));
		}

		public static bool ContainsRunningValueOrRowNumber(ExpressionInfo expression)
		{
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;
			return expression
				.Flatten(t => t.Children())
				.Any(t => IsFunc(t, "RunningValue", "RowNumber"));
		}

		/// <summary>
		/// Delayed content is decided by exactly the same test as page-level content.
		/// </summary>
		public static bool IsDelayedContentExpression(ExpressionInfo expression)
		{
			return IsPageLevelExpression(expression);
		}

		/// <summary>
		/// True if any node reads a page property of Globals, mentions the ReportItems identifier,
		/// calls ReportItems or CumulativeTotal unqualified, or calls RunningValue with a constant
		/// first argument. A RunningValue call with no arguments does not count.
		/// </summary>
		public static bool IsPageLevelExpression(ExpressionInfo expression)
		{
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;
			return expression
				.Flatten(t => t.Children())
				.Any(t =>
				{
					if (IsPropertyRef(t, "Globals", PageProperties))
						return true;
					if (HasRefsToId(t, "ReportItems"))
						return true;
					if (IsFunc(t, "ReportItems","CumulativeTotal"))
						return true;
					if (IsFunc(t, "RunningValue", args => args.Length == 0 ? false : args[0].IsConstant))
						return true;
					return false;
				});
		}
		/// <summary>
		/// Matches only unqualified calls, so a method with the same name on some object is not
		/// taken for the built-in function.
		/// </summary>
		private static bool IsFunc(ExpressionInfo t, params string[] names)
		{
			if (t is FunctionExpressionInfo f && f.Qualifier == null)
				return names.Any(s => string.Equals(f.MethodName, s, StringComparison.OrdinalIgnoreCase));
			return false;
		}
		public static bool HasCumulativeTotal(ExpressionInfo e)
		{
			if (e.IsNullOrEmpty() || e.IsConstant)
				return false;
			return e
				.Flatten(t => t.Children())
				.Any(t => IsCumulativeTotal(t));
		}
		private static bool IsCumulativeTotal(ExpressionInfo t)
		{
			if (t is FunctionExpressionInfo f && f.Qualifier == null)
				return string.Equals(f.MethodName, "CumulativeTotal", StringComparison.OrdinalIgnoreCase);
			return false;
		}
		private static bool IsFunc(ExpressionInfo t, string name, Func<ExpressionInfo[], bool> argumentsPredicate)
		{
			if (t is FunctionExpressionInfo f && f.Qualifier == null && string.Equals(f.MethodName, name, StringComparison.OrdinalIgnoreCase))
				return argumentsPredicate(f.Arguments);
			return false;
		}
		/// <summary>
		/// Returns the distinct names referenced for the given kind. The HashSet uses default
		/// ordinal comparison, so names that differ only in case are both kept, and the array order
		/// follows the set's enumeration order.
		/// </summary>
		public static string[] GetExpressionReferences(ExpressionInfo expression, ExpressionReferenceType type)
		{
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return new string[0];
			return
				new HashSet<string>(expression
				.Flatten(t => t.Children())
				.Select(t => new { e = t, r = ResolveRef(t, type) })
				.Where(a => !string.IsNullOrEmpty(a.r))
				.Select(a => a.r))
				.ToArray();
		}

		/// <summary>
		/// If the node is a "Value" or "Name" property, the owning item is resolved from its
		/// qualifier. For example, identifier "Value" qualified by identifier "TextBox1", itself
		/// qualified by "ReportItems", yields "TextBox1". Any other node is resolved directly.
		/// </summary>
		public static string ResolveReportItemReference(ExpressionInfo expression)
		{
			if (expression is IdentifierExpressionInfo identifier && identifier.Qualifier != null)
			{
				if(string.Equals(identifier.Identifier, "Value", StringComparison.OrdinalIgnoreCase) 
					|| string.Equals(identifier.Identifier, "Name", StringComparison.OrdinalIgnoreCase))
				return ResolveRef(identifier.Qualifier, ExpressionReferenceType.ReportItems);
			}
			return ResolveRef(expression, ExpressionReferenceType.ReportItems);
		}

		private static string ResolveRef(ExpressionInfo e, ExpressionReferenceType type)
		{
			// For Fields, a FieldReferenceExpression node yields its evaluated constant name
			// before any collection lookup is tried.
			if (type == ExpressionReferenceType.Fields && e is FieldReferenceExpression fieldReference)
				return ConstToString(fieldReference.FieldName.EvalConst(false));
			string collectionName;
			switch (type)
			{
				case ExpressionReferenceType.ReportItems:
					collectionName = "ReportItems";
					break;
				case ExpressionReferenceType.DataSet:
					collectionName = "DataSets";
					break;
				case ExpressionReferenceType.DataSource:
					collectionName = "DataSources";
					break;
				case ExpressionReferenceType.Fields:
					collectionName = "Fields";
					break;
				case ExpressionReferenceType.Parameters:
					collectionName = "Parameters";
					break;
				default:
					// Any ExpressionReferenceType value not listed here makes the lookup throw
					// instead of returning null.
					throw new ArgumentOutOfRangeException(nameof(type));
			}
			// The identifier form: an item named directly under the collection identifier.
			if (e is IdentifierExpressionInfo id && IsId(id.Qualifier, collectionName))
				return id.Identifier;
			// The call form needs exactly one argument and is either an unqualified call named
			// like the collection, such as Parameters("Year") giving "Year", or any method called
			// on the collection identifier.
			if (e is FunctionExpressionInfo f && 
				f.Arguments.Length == 1 && 
				(f.Qualifier == null && string.Equals(f.MethodName, collectionName, StringComparison.OrdinalIgnoreCase) || IsId(f.Qualifier, collectionName)))
				return ConstToString(f.Arguments[0]
					 .EvalConst(false));
			return null;
		}

		/// <summary>
		/// Invariant culture keeps names stable across locales; for example, the double 1.5 becomes
		/// "1.5" and never "1,5".
		/// </summary>
		private static string ConstToString(object value)
		{
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Looks for a call to Constants, whose qualifier must be an identifier named Theme; a
		/// Constants call with no qualifier or any other qualifier does not match.
		/// </summary>
		public static bool IsThemeConstantsExpression(ExpressionInfo expression)
		{
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;
			return expression
				.Flatten(t => t.Children())
				.Any(t =>
				{
					if (!(t is FunctionExpressionInfo f))
						return false;
					if (!string.Equals(f.MethodName, "Constants", StringComparison.OrdinalIgnoreCase))
						return false;
					if ((f.Qualifier as IdentifierExpressionInfo) is IdentifierExpressionInfo id)
						return string.Equals(id.Identifier, "Theme", StringComparison.OrdinalIgnoreCase);
					return false;
				});
		}

		/// <summary>
		/// Cumulative means reading Globals CumulativePageNumber or CumulativeTotalPages, or
		/// calling CumulativeTotal unqualified.
		/// </summary>
		public static bool HasCumulativeExpressions(ExpressionInfo e)
		{
			if (e.IsNullOrEmpty() || e.IsConstant)
				return false;
			return e
				.Flatten(t => t.Children())
				.Any(t => IsPropertyRef(t, "Globals",
					"CumulativePageNumber",
					"CumulativeTotalPages") ||
					IsFunc(t, "CumulativeTotal"));
		}

		public static bool IsThemeExpression(ExpressionInfo expr)
		{
			return HasRefsToId(expr, "Theme");
		}

		public static bool IsCompoundExpression(ExpressionInfo expr)
		{
			// An expression that is a CompoundExpressionInfo still reports false unless
			// IsExpression is set.
			return expr != null && expr.IsExpression && expr is CompoundExpressionInfo;
		}

		public static bool HasMeReferences(ExpressionInfo expr)
		{
			return HasRefsToId(expr, "Me");
		}

		private const string DocumentMapId = "DocumentMap";
		public static bool HasDocumentMapReferences(ExpressionInfo expr)
		{
			return HasRefsToId(expr, DocumentMapId);
		}
		/// <summary>
		/// Matches any identifier node with this exact name, whatever its qualifier. The comparison
		/// is ordinal and case-sensitive, unlike IsId. The guard uses IsExpression rather than the
		/// IsNullOrEmpty/IsConstant checks used by the other detectors.
		/// </summary>
		private static bool HasRefsToId(ExpressionInfo expr, string name)
		{
			if (expr != null && expr.IsExpression)
				return expr.Flatten(x => x.Children()).Any(x =>
				{
					return x is IdentifierExpressionInfo id && id.Identifier == name;
				});
			return false;
		}
		public static bool HasDocumentMapPageNumber(ExpressionInfo expr)
		{
			return HasDocumentMapProperty(expr, "PageNumber");
		}
		public static bool HasDocumentMapPath(ExpressionInfo expr)
		{
			return HasDocumentMapProperty(expr, "Path");
		}
		/// <summary>
		/// Requires a DocumentMap property access in identifier or call form, such as
		/// DocumentMap("Path").
		/// </summary>
		private static bool HasDocumentMapProperty(ExpressionInfo expr, string propertyName)
		{
			if (expr != null && expr.IsExpression)
				return expr.Flatten(x => x.Children()).Any(x =>
				{
					return IsPropertyRef(x, DocumentMapId, propertyName);
				});
			return false;
		}

		/// <summary>
		/// The Globals properties whose values depend on pagination; IsPageLevelExpression treats
		/// any of them as page-level.
		/// </summary>
		private static readonly string[] PageProperties = {
			"PageNumber",
			"PageNumberInSection",
			"TotalPages",
			"TotalPagesInSection",
			"CumulativePageNumber",
			"CumulativeTotalPages"
		};
		/// <summary>
		/// The identifier form checks the property name case-sensitively and the collection name
		/// without regard to case. Both call forms, whether unqualified and named after the
		/// collection or qualified by it, evaluate their single argument as a constant and compare
		/// it without regard to case. For example, Globals("pagenumber") matches PageNumber.
		/// </summary>
		private static bool IsPropertyRef(ExpressionInfo e, string collectionName, params string[] properties)
		{
			if (e is IdentifierExpressionInfo id && properties.Contains(id.Identifier))
				return IsId(id.Qualifier, collectionName);
			if (e is FunctionExpressionInfo f && f.Arguments.Length == 1)
			{
				if (f.Qualifier == null && string.Equals(f.MethodName, collectionName, StringComparison.OrdinalIgnoreCase))
				{
					var arg0 = f.Arguments[0];
					return arg0 != null && Contains(properties, arg0.EvalConst(false));
				}
				if (IsId(f.Qualifier, collectionName))
				{
					var arg0 = f.Arguments[0];
					return arg0 != null && Contains(properties, arg0.EvalConst(false));
				}
			}
			return false;
		}
		private static bool IsId(ExpressionInfo e, string name)
		{
			if (e is IdentifierExpressionInfo id)
				return string.Equals(id.Identifier, name, StringComparison.OrdinalIgnoreCase);
			return false;
		}
		private static bool Contains(string[] values, object value)
		{
			// A non-string constant is converted with the invariant culture before it is compared
			// against the names.
			var name = Convert.ToString(value, CultureInfo.InvariantCulture);
			return values.Any(p => StringComparer.InvariantCultureIgnoreCase.Equals(p, name));
		}
	}
}
