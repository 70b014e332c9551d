using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
	/// <summary>
	/// Provides extensions methods for ExpressionInfo tree.
	/// </summary>
	public static class ExpressionInfoExtensions
	{
		private const string DocumentMapId = "DocumentMap";
		/// <summary>
		/// Matches both Fields!Name.Value and Fields("Name").Value styles, also with Item or
		/// Properties parts; the Field group keeps letters, digits, underscores and spaces.
		/// </summary>
		private static readonly Regex FieldsRegularExpression = new Regex("(?<Expression>((?<ExpressionType>(Fields|Parameters))[\\W]+(?:Item[\\W]+)?(?<Field>[\\w ]+)((([\\W]+Properties)?[(\" ]+Value[)\" ]+)|([\\W]+Value))))+", RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.ExplicitCapture);
		private static readonly string[] PageProperties = new[] { "PageNumber", "PageNumberInSection", "TotalPages", "TotalPagesInSection", "CumulativePageNumber", "CumulativeTotalPages" };
		private static readonly HashSet<string> DataTimeFunctions = new HashSet<string>(new[] { "CountRows", "RowNumber", "RunningValue", "Level" }, StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Gets the name of the first Fields or Parameters reference contained in the specified expression.
		/// </summary>
		/// <param name="expression">Expression to be analyzed.</param>
		/// <returns>The referenced name, or <c>null</c> if there is none.</returns>
		public static string GetFieldNameFromExpression(string expression)
		{
			var match = FieldsRegularExpression.Match(expression);
			// The loop body returns on the first pass, so this acts as a single check and only the
			// first match is used.
			while (match.Success)
			{
				return match.Groups["Field"].Value;
			}

			return null;
		}

		/// <summary>
		/// Collects a list of aggregated <see cref="ExpressionInfo"/> from the target expression tree.
		/// </summary>
		/// <param name="e">The target expression to scan.</param>
		/// <returns>List of aggregated <see cref="ExpressionInfo"/> nodes.</returns>
		public static AggregateInfo[] GetAggregates(this ExpressionInfo e)
		{
			return AggregateHelper.GetAggregates(e, false).ToArray();
		}

		/// <summary>
		/// Get an array of Field references present in the expression tree.
		/// </summary>
		/// <param name="expression"><see cref="ExpressionInfo"/> root node of the expression tree.</param>
		/// <returns>Array of Field references.</returns>
		public static string[] GetReferencedFields(this ExpressionInfo expression)
		{
			return expression.GetExpressionReferences(ExpressionReferenceType.Fields);
		}

		/// <summary>
		/// Get an array of Parameter references present in the expression tree.
		/// </summary>
		/// <param name="expression"><see cref="ExpressionInfo"/> root node of the expression tree.</param>
		/// <returns>Array of Parameter references.</returns>
		public static string[] GetReferencedParameters(this ExpressionInfo expression)
		{
			return expression.GetExpressionReferences(ExpressionReferenceType.Parameters);
		}

		/// <summary>
		/// Get an array of ReportItem references present in the expression tree.
		/// </summary>
		/// <param name="expression"><see cref="ExpressionInfo"/> root node of the expression tree.</param>
		/// <returns>Array of ReportItem references.</returns>
		public static string[] GetReferencedReportItems(this ExpressionInfo expression)
		{
			return expression.GetExpressionReferences(ExpressionReferenceType.ReportItems);
		}

		/// <summary>
		/// Determines whether the expression tree contains RunningValue or RowNumber functions references.
		/// </summary>
		/// <param name="expression">The expression to check.</param>
		/// <returns><c>true</c> if the expression references RunningValue or RowNumber functions, otherwise – <c>false</c>.</returns>
		public static bool ContainsRunningValueOrRowNumber(this ExpressionInfo expression)
		{
			// Empty and constant expressions hold no function calls, so the tree walk is skipped.
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;

			return expression.Flatten(t => t.Children()).Any(t => t.IsFunc(new[] { "RunningValue", "RowNumber" }));
		}

		/// <summary>
		/// Get an array of <paramref name="type"/> references present in the expression tree.
		/// </summary>
		/// <param name="expression"><see cref="ExpressionInfo"/> root node of the expression tree.</param>
		/// <param name="type"><see cref="ExpressionReferenceType"/> Type of the expression references to get.</param>
		/// <returns>Array of <paramref name="type"/> references.</returns>
		public static string[] GetExpressionReferences(this ExpressionInfo expression, ExpressionReferenceType type)
		{
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return new string[0];

			// The HashSet removes duplicates, so a name referenced several times appears once; its
			// order is not defined.
			return
				new HashSet<string>(
					expression.Flatten(t => t.Children())
						.Select(t => new { expr = t, resolved = ExpressionHelperReports.ResolveRef(t, type) })
						.Where(b => b.resolved != null && !b.resolved.IsEmptyString)
						.Select(b => b.resolved.EvalConstString())).ToArray();
		}

		/// <summary>
		/// For X.Value or X.Name the qualifier X is resolved, so both ReportItems!Textbox1.Value
		/// and ReportItems!Textbox1 give the same item name.
		/// </summary>
		public static string ResolveReportItemReference(ExpressionInfo expression)
		{
			var idExp = expression as IdentifierExpressionInfo;
			if (idExp != null && idExp.Qualifier != null &&
				(string.Equals(idExp.Identifier, "Value", StringComparison.OrdinalIgnoreCase) ||
				 string.Equals(idExp.Identifier, "Name", StringComparison.OrdinalIgnoreCase)))
			{
				return (string)ExpressionHelperReports.ResolveRef(idExp.Qualifier, ExpressionReferenceType.ReportItems);
			}

			return (string)ExpressionHelperReports.ResolveRef(expression, ExpressionReferenceType.ReportItems);
		}

		/// <summary>
		/// Determines whether the expression tree contains RowNumber function references.
		/// </summary>
		/// <param name="expression">The expression to check.</param>
		/// <returns><c>true</c> if the expression references a RowNumber function, otherwise – <c>false</c>.</returns>
		public static bool ContainsRowNumber(ExpressionInfo expression)
		{
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;

			return expression.Flatten(t => t.Children()).Any(t => t.IsFunc(new[] { "RowNumber" }));
		}

		/// <summary>
		/// Determines whether the expression tree is delayed content expression.
		/// </summary>
		/// <param name="expression">The expression to check.</param>
		/// <returns><c>true</c> if the expression is delayed content expression, otherwise – <c>false</c>.</returns>
		public static bool IsDelayedContentExpression(this ExpressionInfo expression)
		{
			return IsPageLevelExpression(expression);
		}

		/// <summary>
		/// Determines whether the expression tree has references to fields, parameters, code or user context,
		/// or calls functions requiring data for evaluation.
		/// </summary>
		/// <param name="expression">The expression to check.</param>
		/// <returns>
		///   <c>true</c> if the expression contains any such references, otherwise – <c>false</c>.
		/// </returns>
		public static bool HasDataTimeRefs(this ExpressionInfo expression)
		{
			if (
				expression.HasFieldRefs()
				// parameters
				|| expression.HasParamsRefs()
				// ## Custom Code
				|| expression.HasCustomCodeRefs()
				// ## UserContext

				|| expression.HasUserContextRefs()
				)
				return true;

			if (expression.Flatten(t => t.Children()).Any(
				t =>
				{
					var func = t as FunctionExpressionInfo;
					// Qualified calls like Code.RowNumber() are method calls on an object, not the
					// built-in aggregate, so they are ignored.
					if (func == null || func.Qualifier != null)
						return false;
					// A RunningValue whose first argument is a constant is not data-time;
					// IsPageLevelExpression treats that same form as page-level, so the two checks
					// stay disjoint.
					if (string.Equals(func.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase)
					    && func.Arguments.Length > 0 && func.Arguments[0].IsConstant)
						return false;
					return DataTimeFunctions.Contains(func.MethodName);
				}))
				return true;

			return false;
		}

		/// <summary>
		/// Determines whether the specified expression info is dataTime type.
		/// </summary>
		/// <param name="e">Expression to check</param>
		/// <returns></returns>
		public static bool IsDataTime(this ExpressionInfo e)
		{
			if (e.IsNullOrEmpty())
				return false;
			if (e.IsConstant)
				return false;

			// Page-level expressions are checked before data references so an expression mixing
			// both, such as Fields!A.Value + Globals!PageNumber, is reported as not data-time.
			if (e.IsPageLevelExpression())
				return false;

			return e.HasDataTimeRefs();
		}

		/// <summary>
		/// Determines whether the expression tree contains references to any of the page-related settings.
		/// </summary>
		/// <param name="expression">The expression to check.</param>
		/// <returns>
		///   <c>true</c> if the expression contains any references to page-related settings, otherwise – <c>false</c>.
		/// </returns>
		public static bool IsPageLevelExpression(this ExpressionInfo expression)
		{
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;

			return expression.Flatten(t => t.Children()).Any(t =>
			{
				// Globals!PageNumber, etc.
				if (IsPropertyRef(t, "Globals", PageProperties))
					return true;

				// ReportItems!Textbox1.Value
				if (t.HasRefsToId("ReportItems") ||

					t.IsFunc(new[] { "ReportItems", "CumulativeTotal" }))
					return true;

				// RunningValue(1, Avg, nothing)
				return IsFunc(t, "RunningValue", args => args.Length > 0 && args[0].IsConstant);
			});
		}

		/// <summary>
		/// Gets the cumulative expressions contained in the <paramref name="expr"/>.
		/// </summary>
		/// <param name="expr">The expression to process.</param>
		/// <returns>Enumerable of cumulative expressions contained within <paramref name="expr"/>.</returns>
		public static IEnumerable<ExpressionInfo> GetCumulativeExprs(this ExpressionInfo expr)
		{
			// Unlike HasCumulativeExpressions, this includes every RunningValue call, not only
			// those with a constant first argument.
			return expr.Flatten(e => e.Children()).Where(e => e.IsFunc(new[] { "CumulativeTotal", "RunningValue" }));
		}

		private static bool IsFunc(ExpressionInfo t, string name, Func<ExpressionInfo[], bool> argumentsPredicate)
		{
			var func = t as FunctionExpressionInfo;
			if (func != null && func.Qualifier == null && string.Equals(func.MethodName, name, StringComparison.OrdinalIgnoreCase))
				return argumentsPredicate(func.Arguments);
			return false;
		}

		public static bool HasCumulativeTotal(ExpressionInfo e)
		{
			if (e.IsNullOrEmpty())
				return false;
			if (e.IsConstant)
				return false;

			return e.Flatten(t => t.Children()).Any(t => IsCumulativeTotal(t));
		}

		private static bool IsCumulativeTotal(ExpressionInfo t)
		{
			var func = t as FunctionExpressionInfo;
			if (func != null && func.Qualifier == null)
				return string.Equals(func.MethodName, "CumulativeTotal", StringComparison.OrdinalIgnoreCase);
			return false;
		}

		/// <summary>
		/// Determines whether the expression tree has references to parameters.
		/// </summary>
		/// <param name="e">The expression to check.</param>
		/// <returns><c>true</c> if the expression contains any references to parameters, otherwise – <c>false</c>.</returns>
		public static bool HasParamsRefs(this ExpressionInfo e)
		{
			// Ignores case, like the Code check below.
			return e.Flatten(t => t.Children()).OfType<IdentifierExpressionInfo>().Any(t => string.Equals(t.Expression, "Parameters", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Gets the value indicating whether this expression contains custom code references.
		/// </summary>
		/// <value>True if the expression contains code references, false if does not</value>
		public static bool HasCustomCodeRefs(this ExpressionInfo e)
		{
			return e.Flatten(t => t.Children()).OfType<IdentifierExpressionInfo>().Any(t => t.Expression.Equals("Code", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Determines whether the expression tree has references to user context.
		/// </summary>
		/// <param name="e">The expression to check.</param>
		/// <returns><c>true</c> if the expression contains any references to user context</returns>
		private static bool HasUserContextRefs(this ExpressionInfo e)
		{
			return e.Flatten(t => t.Children()).OfType<IdentifierExpressionInfo>().Any(t => t.Expression == "UserContext");
		}

		/// <summary>
		/// Determines whether this Expression instance has Theme references in it.
		/// </summary>
		/// <returns>True if it has Theme references, false if it does not.</returns>
		public static bool IsThemeExpression(this ExpressionInfo expr)
		{
			return expr.HasRefsToId("Theme");
		}

		/// <summary>
		/// Determines whether the provided expression is compound.
		/// </summary>
		/// <param name="expr">The expression to check.</param>
		/// <returns></returns>
		public static bool IsCompoundExpression(this ExpressionInfo expr)
		{
			// Both checks are needed: a constant may still be wrapped in a compound node.
			return expr != null && expr.IsExpression && expr is CompoundExpressionInfo;
		}

		/// <summary>
		/// Determines whether this expression contains any references to the "Me" item.
		/// </summary>
		/// <param name="expr">The expression to check.</param>
		/// <returns>True if the expression contains any "Me" item references, false - otherwise.</returns>
		public static bool HasMeReferences(this ExpressionInfo expr)
		{
			return expr.HasRefsToId("Me");
		}

		private static bool HasDocumentMapProperty(this ExpressionInfo expr, string propertyName)
		{
			// Plain strings and null are never document map references.
			if (expr != null && expr.IsExpression)
				return expr.Flatten(t => t.Children()).Any(x => x.IsPropertyRef(DocumentMapId, propertyName));

			return false;
		}

		/// <summary>
		/// Determines whether this expression has any references to the DocumentMap object.
		/// </summary>
		public static bool HasDocumentMapReferences(this ExpressionInfo expr)
		{
			return expr.HasRefsToId(DocumentMapId);
		}

		public static bool HasDocumentMapPageNumber(this ExpressionInfo expr)
		{
			return HasDocumentMapProperty(expr, "PageNumber");
		}

		public static bool HasDocumentMapPath(this ExpressionInfo expr)
		{
			return HasDocumentMapProperty(expr, "Path");
		}

		/// <summary>
		/// Determines whether this expression contains any references to Theme Constants collection.
		/// </summary>
		public static bool IsThemeConstantsExpression(this ExpressionInfo expression)
		{
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;

			return expression.Flatten(t => t.Children()).Any(t =>
				{
					var func = t as FunctionExpressionInfo;

					if (func == null) return false;
					// Constants
					if (!string.Equals(func.MethodName, "Constants", StringComparison.OrdinalIgnoreCase))
						return false;

					// Theme
					var identifierExpressionInfo = func.Qualifier as IdentifierExpressionInfo;
					// Only Theme.Constants(...) counts; an unqualified Constants(...) call or any
					// other qualifier is not a theme constant.
					if (identifierExpressionInfo != null)
						return string.Equals(identifierExpressionInfo.Identifier, "Theme",
							StringComparison.OrdinalIgnoreCase);
					return false;
				});
		}

		/// <summary>
		/// Determines whether this expression contains any references to cumulative global function.
		/// </summary>
		public static bool HasCumulativeExpressions(this ExpressionInfo e)
		{
			if (e.IsNullOrEmpty())
				return false;
			if (e.IsConstant)
				return false;

			// Cumulative page globals and CumulativeTotal count, but RunningValue does not.
			return e.Flatten(t => t.Children()).Any(t =>
				IsPropertyRef(t, "Globals", "CumulativePageNumber", "CumulativeTotalPages")
				|| t.IsFunc(new[] { "CumulativeTotal" }));
		}

		public static bool IsPropertyRef(this ExpressionInfo e, string collectionName, params string[] properties)
		{
			// Collection!value
			var identifierExpressionInfo = e as IdentifierExpressionInfo;
			if (identifierExpressionInfo != null)
				return properties.Contains(identifierExpressionInfo.Identifier) && identifierExpressionInfo.Qualifier.IsId(collectionName);

			// Collection["value"] or Collections("value")
			var functionExpressionInfo = e as FunctionExpressionInfo;
			if (functionExpressionInfo != null && functionExpressionInfo.Arguments.Length == 1)
			{
				// Matches Collection("Property"), where the collection name is parsed as an
				// unqualified function.
				if (functionExpressionInfo.Qualifier == null && string.Equals(functionExpressionInfo.MethodName, collectionName, StringComparison.OrdinalIgnoreCase))
				{
					var value = functionExpressionInfo.Arguments[0];
					// The argument is evaluated as a constant; a non-constant argument will not
					// match any property name.
					return value != null && Contains(properties, value.EvalConst(false));
				}

				// Matches an indexer on a qualifier, as in Globals.Item("PageNumber").
				if (functionExpressionInfo.Qualifier.IsId(collectionName))
				{
					var value = functionExpressionInfo.Arguments[0];
					if (value != null)
						return Contains(properties, value.EvalConst(false));
				}
			}

			return false;
		}

		private static bool Contains(string[] values, object value)
		{
			// Converts the constant with the invariant culture and compares ignoring case, so
			// "pagenumber" matches PageNumber.
			var name = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			return values.Any(p => StringComparer.InvariantCultureIgnoreCase.Equals(p, name));
		}

		public static ExpressionInfo ReplaceFields(ExpressionInfo expression, Func<ExpressionInfo, ExpressionInfo, ExpressionInfo> replaceField)
		{
			if (expression == null)
				return null;
			if (replaceField == null)
				throw new ArgumentNullException(nameof(replaceField));

			var functionExpr = expression as FunctionExpressionInfo;
			if (functionExpr != null)
			{
				// A field written in call form resolves here and the whole call node is handed to
				// replaceField together with the resolved field.
				var f = ExpressionHelperReports.ResolveFieldReference(expression);
				if (f != null)
					return replaceField(functionExpr, f);
				else if (functionExpr.Qualifier == null)
				{
					// Lookup and LookupSet arguments are returned untouched, so field references
					// inside them are never passed to replaceField.
					if (functionExpr.MethodName == "Lookup" || functionExpr.MethodName == "LookupSet")
					{
						return functionExpr;
					}
				}
				var q = ReplaceFields(functionExpr.Qualifier, replaceField);
				var args = functionExpr.Arguments.Select(a => ReplaceFields(a, replaceField));
				// Nodes are rebuilt with an empty source text, so the returned tree never shares
				// nodes with the input and its text must be regenerated when needed.
				return new FunctionExpressionInfo("", expression.ResultType, q, functionExpr.MethodName, args.ToArray());
			}

			var compoundExpr = expression as CompoundExpressionInfo;
			if (compoundExpr != null)
			{
				var left = ReplaceFields(compoundExpr.InfoLeft, replaceField);
				var right = ReplaceFields(compoundExpr.InfoRight, replaceField);
				return new CompoundExpressionInfo("", expression.ResultType, left, right, compoundExpr.OperatorType);
			}

			var castExpr = expression as IntrinsicCastExpressionInfo;
			if (castExpr != null)
			{
				var value = ReplaceFields(castExpr.Value, replaceField);
				return new IntrinsicCastExpressionInfo("", value, expression.ResultType, castExpr.IntrinsicType);
			}

			var identExpr = expression as IdentifierExpressionInfo;
			if (identExpr != null)
			{
				// Only the form Fields!X.Value is replaced; other members such as
				// Fields!X.IsMissing fall through and are rebuilt with their qualifier walked
				// instead.
				var field = ExpressionHelperReports.ResolveFieldReference(identExpr.Qualifier);
				if (field != null && string.Equals(identExpr.Identifier, "Value", StringComparison.OrdinalIgnoreCase))
					return replaceField(identExpr, field);

				var q = ReplaceFields(identExpr.Qualifier, replaceField);
				return new IdentifierExpressionInfo("", identExpr.ResultType, q, identExpr.Identifier);
			}

			return expression;
		}

		public static ExpressionInfo ReplaceRowNumber(ExpressionInfo expression, int rowNumber)
		{
			var functionExpr = expression as FunctionExpressionInfo;
			if (functionExpr != null)
			{
				// Only an unqualified RowNumber call is replaced, whatever its scope argument, by
				// the constant rowNumber as an Integer.
				if (functionExpr.Qualifier == null && string.Equals(functionExpr.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase))
					return new ConstantExpressionInfo("", rowNumber, ExpressionResultType.Integer, false);

				var q = ReplaceRowNumber(functionExpr.Qualifier, rowNumber);
				var args = functionExpr.Arguments.Select(a => ReplaceRowNumber(a, rowNumber));
				return new FunctionExpressionInfo("", expression.ResultType, q, functionExpr.MethodName, args.ToArray());
			}

			var compoundExpr = expression as CompoundExpressionInfo;
			if (compoundExpr != null)
			{
				var left = ReplaceRowNumber(compoundExpr.InfoLeft, rowNumber);
				var right = ReplaceRowNumber(compoundExpr.InfoRight, rowNumber);
				return new CompoundExpressionInfo("", expression.ResultType, left, right, compoundExpr.OperatorType);
			}

			var castExpr = expression as IntrinsicCastExpressionInfo;
			if (castExpr != null)
			{
				var value = ReplaceRowNumber(castExpr.Value, rowNumber);
				return new IntrinsicCastExpressionInfo("", value, expression.ResultType, castExpr.IntrinsicType);
			}

			// Identifier and other node types are returned without walking, so a RowNumber inside
			// a qualifier of an identifier is not replaced.
			return expression;
		}

		public static ExpressionInfo Replace(this ExpressionInfo expr, Func<ExpressionInfo, Tuple<ExpressionInfo, bool>> replaceFn)
		{
			// replaceFn runs on every node before its children; returning false in Item2 keeps the
			// returned node as is and skips its whole subtree.
			var tuple = replaceFn(expr);
			expr = tuple.Item1;
			if (!tuple.Item2)
				return expr;

			var compExpr = expr as CompoundExpressionInfo;
			if (compExpr != null)
			{
				var left = compExpr.InfoLeft.Replace(replaceFn);
				var right = compExpr.InfoRight?.Replace(replaceFn);
				// The right operand may be null for unary operators, so it is only walked when
				// present, while the left operand is always expected.
				return new CompoundExpressionInfo("", compExpr.ResultType, left, right, compExpr.OperatorType);
			}

			var funcExpr = expr as FunctionExpressionInfo;
			if (funcExpr != null)
			{
				var qualifier = funcExpr.Qualifier?.Replace(replaceFn);
				var args = funcExpr.Arguments.Select(x => x.Replace(replaceFn)).ToArray();
				return new FunctionExpressionInfo("", funcExpr.ResultType, qualifier, funcExpr.MethodName, args);
			}

			var intrinsicExpr = expr as IntrinsicCastExpressionInfo;
			if (intrinsicExpr != null)
			{
				var value = intrinsicExpr.Value?.Replace(replaceFn);
				return new IntrinsicCastExpressionInfo("", value, intrinsicExpr.ResultType, intrinsicExpr.IntrinsicType);
			}

			var identExpr = expr as IdentifierExpressionInfo;
			if (identExpr != null)
				return new IdentifierExpressionInfo("", identExpr.ResultType, identExpr.Qualifier?.Replace(replaceFn), identExpr.Identifier);

			var newExpr = expr as NewExpressionInfo;
			if (newExpr != null)
				return new NewExpressionInfo("", newExpr.ResultType, newExpr.QualifierName, newExpr.Arguments.Select(x => x.Replace(replaceFn)).ToArray());

			return expr;
		}

		/// <summary>
		/// Returns string representation which can be used to display expression.
		/// </summary>
		/// <param name="exp">Expression</param>
		public static string GetDisplayName(this ExpressionInfo exp)
		{
			// An empty expression gets a fixed placeholder name rather than an empty string.
			if (exp.IsEmptyString)
				return "stubField";

			string name = exp.GetFieldName();
			// Inserts a space before each capital that follows a non-capital, so "UnitPrice"
			// becomes "Unit Price" while "ID" stays as is.
			if (!string.IsNullOrEmpty(name))
				return Regex.Replace(name, "([^A-Z ])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();

			var ag = exp.GetAggregateFunction();
			if (ag != default(AggregateFunction))
			{
				// For an aggregate only the first child is inspected; for
				// Sum(Fields!UnitPrice.Value) the result is "Unit Price (Sum)".
				string fieldName = exp.Children().FirstOrDefault()?.GetFieldName();
				if (!string.IsNullOrEmpty(fieldName))
				{
					fieldName = Regex.Replace(fieldName, "([^A-Z ])([A-Z])", "$1 $2", RegexOptions.Compiled).Trim();
					return string.Format("{0} ({1})", fieldName, ag);
				}
			}

			// Falls back to the raw expression text when no field name can be found.
			return exp.Expression;
		}
	}
}
