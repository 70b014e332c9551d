/*
 * Static helpers that inspect and rewrite ExpressionInfo trees for report expressions. Most
 * queries walk the node and all of its descendants with Flatten(t => t.Children()) and test each
 * node for function calls, identifiers or collection references. The classification methods build
 * on each other: IsDataTime rejects page-level expressions before checking data-time and parameter
 * references, and IsDelayedContentExpression delegates to IsPageLevelExpression. Aggregate
 * detection runs GetAggregates, DescribeExpr, Describe and DescribeImpl, with ArgumentCount and
 * ResolveParams locating the optional scope arguments. ReplaceFields, ReplaceRowNumber and Replace
 * build new function, compound, cast or identifier nodes with empty expression text; other node
 * kinds come back as the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Rdl.Tools
{

	/// <summary>
	/// Provides important extensions to <see cref="ExpressionInfo"/>.
	/// </summary>
	public static class ExpressionInfoExtensions
	{
		#region Nested Classes

		/// <summary>
		/// Collection names passed as the type argument to FindReference, GetExpressionReferences
		/// and HasRefsToId; ReportItems is also matched as a function name in
		/// IsPageLevelExpression.
		/// </summary>
		private class ExpressionReferenceType
		{
			public const string ReportItems = "ReportItems";
			public const string DataSets = "DataSets";
			public const string DataSources = "DataSources";
			public const string Fields = "Fields";
			public const string Parameters = "Parameters";

		}

		/// <summary>
		/// Holds information for an aggregate/total to be placed in Groups, DataSets, Report.
		/// </summary>
		private class AggregateInfo
		{
			/// <summary>
			/// Indicates whether an explicit scope has been specified for the aggregate. This is
			/// done using the Scope parameter or an explicit DataRegionName or NewGroupName parameter.
			/// </summary>
			public bool IsScopeSpecified;
		}

		#endregion


		#region Constants

		/// <summary>
		/// Serves both as the collection name in the property checks of HasDocumentMapProperty and
		/// as the identifier looked for by HasDocumentMapReferences.
		/// </summary>
		private const string DocumentMapId = "DocumentMap";

		/// <summary>
		/// Globals members that IsPageLevelExpression treats as evaluated at render time.
		/// </summary>
		private static readonly string[] PageProperties = new[]
		{
			"PageNumber",
			"PageNumberInSection",
			"TotalPages",
			"TotalPagesInSection",
			"CumulativePageNumber",
			"CumulativeTotalPages"
		};

		/// <summary>
		/// Unqualified function names that HasDataTimeRefs treats as data-time; lookups ignore
		/// case.
		/// </summary>
		private static readonly HashSet<string> DataTimeFunctions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"CountRows",
			"RowNumber",
			"RunningValue",
			"Level"
		};

		/// <summary>
		/// Names that Describe accepts as aggregate calls and that ArgumentCount accepts as the
		/// inner function of AggregateIf; it uses the default comparer, so matching is
		/// case-sensitive, unlike DataTimeFunctions.
		/// </summary>
		public static HashSet<string> Aggregates = new HashSet<string>
		{
			"Sum",
			"Avg",
			"Max",
			"Min",
			"Count",
			"CountDistinct",
			"CountRows",
			"StDev",
			"StDevP",
			"Var",
			"VarP",
			"First",
			"Last",
			"Aggregate",
			"Median",
			"Mode",
			"DistinctSum",
			"AggregateIf",
			"ToArray"
		};

		#endregion

		/// <summary>
		/// Returns true if the given expression contains aggregates.
		/// </summary>
		/// <remarks>
		/// This works based on identification of functions with supported aggregates.
		/// </remarks>
		public static bool ContainsAggregates(this ExpressionInfo e)
		{
			// GetAggregates is lazy, so Any stops at the first aggregate call found.
			return e.GetAggregates().Any();
		}

		/// <summary>
		/// Returns true if the given expression contains one or more aggregates with an explicit
		/// scope.
		/// </summary>
		/// <remarks>
		/// This works based on identification of functions with supported aggregates.
		/// </remarks>
		public static bool ContainsAggregatesWithScope(this ExpressionInfo expressionInfo)
		{
			// Example: Sum(Fields!A.Value, "DataSet1") has scope "DataSet1" and counts, while
			// Sum(Fields!A.Value) leaves IsScopeSpecified false.
			return expressionInfo
				.GetAggregates()
				.Any(t => t.IsScopeSpecified);
		}

		/// <summary>
		/// Returns the names of fields referenced by this expression.
		/// </summary>
		public static string[] GetReferencedFields(this ExpressionInfo expression)
		{
			// Empty, null and constant expressions give an empty array, never null.
			return expression.GetExpressionReferences(ExpressionReferenceType.Fields);
		}

		/// <summary>
		/// Returns true if this expression references any fields.
		/// </summary>
		public static bool ReferencesFields(this ExpressionInfo expression)
		{
			return expression.GetExpressionReferences(ExpressionReferenceType.Fields).Any();
		}

		/// <summary>
		/// Returns true if this expression references any datasets.
		/// </summary>
		public static bool ReferencesDataSets(this ExpressionInfo expression)
		{
			return expression.GetExpressionReferences(ExpressionReferenceType.DataSets).Any();
		}

		/// <summary>
		/// Returns true if this expression references any data sources.
		/// </summary>
		public static bool ReferencesDataSource(this ExpressionInfo expression)
		{
			return expression.GetExpressionReferences(ExpressionReferenceType.DataSources).Any();
		}

		/// <summary>
		/// Returns the names of parameters referenced by this expression.
		/// </summary>
		public static string[] GetReferencedParameters(this ExpressionInfo expression)
		{
			return expression.GetExpressionReferences(ExpressionReferenceType.Parameters);
		}

		/// <summary>
		/// Returns the names of report items referenced by this expression.
		/// </summary>
		public static string[] GetReferencedReportItems(this ExpressionInfo expression)
		{
			return expression.GetExpressionReferences(ExpressionReferenceType.ReportItems);
		}

		/// <summary>
		/// Indicates whether this expression references a RowNumber() or RunningValue() function.
		/// </summary>
		public static bool ContainsRunningValueOrRowNumber(this ExpressionInfo expression)
		{
			// Empty and constant expressions cannot hold calls, so the tree walk is skipped.
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;

			// Nested calls count too, e.g. Sum(RowNumber(Nothing)) matches through its argument.
			var result = expression
				.Flatten(t => t.Children())
				.Any(t => t.IsFunc(new[]
				{
					"RunningValue",
					"RowNumber"
				}));

			return result;
		}

		/// <summary>
		/// Gets identifiers of ReportItems, Datasets, Datasouces (<paramref name="type"/>) which are referenced in the expression. 
		/// </summary>
		/// <param name="expression">Compiled expression</param>
		/// <param name="type">One of the ExpressionReferenceType</param>
		public static string[] GetExpressionReferences(this ExpressionInfo expression, string type)
		{
			// An empty array, not null, so callers can chain Any directly.
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return new string[0];

			// The HashSet drops duplicates, so Fields!A.Value + Fields!A.Value yields the single
			// name "A"; empty-string references are skipped and the result order follows HashSet
			// enumeration.
			var getExpressionReferences = new HashSet<string>(expression.Flatten(t => t.Children())
				.Select(t => new {Item = t, Reference = t.FindReference(type)})
				.Where(a => a.Reference != null && !a.Reference.IsEmptyString)
				.Select(a => a.Reference.EvalConstString()))
				.ToArray();

			return getExpressionReferences;
		}

		/// <summary>
		/// Finds references to items in the ReportItems collection in the expression.
		/// </summary>
		/// <returns>Name of the referenced report item</returns>
		public static string ResolveReportItemReference(ExpressionInfo expression)
		{
			// For ReportItems!TextBox1.Value or .Name the qualifier holds the reference, giving
			// "TextBox1"; any other node is asked directly, and the FindReference result is cast
			// to string.
			var i = expression as IdentifierExpressionInfo;
			if (i != null)
			{
				if (i.Qualifier != null && 
						(string.Equals(i.Identifier, "Value", StringComparison.OrdinalIgnoreCase)
						|| string.Equals(i.Identifier, "Name", StringComparison.OrdinalIgnoreCase)))
				{
					return (string) i.Qualifier.FindReference(ExpressionReferenceType.ReportItems);
				}
			}
			return (string)expression.FindReference(ExpressionReferenceType.ReportItems);
		}

		/// <summary>
		/// Returns true if expression contains RowNumber function.
		/// </summary>
		public static bool ContainsRowNumber(ExpressionInfo expression)
		{
			// Not an extension method; same walk as ContainsRunningValueOrRowNumber but only
			// RowNumber matches.
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;

			var result = expression
				.Flatten(t => t.Children())
				.Any(t => t.IsFunc(new[] { "RowNumber" }));

			return result;
		}

		/// <summary>
		/// Returns true if the expression contains page level content whose evaluation is delayed.
		/// </summary>
		public static bool IsDelayedContentExpression(this ExpressionInfo expression)
		{
			// Alias kept so callers can ask about delayed content without naming page-level
			// checks.
			return expression.IsPageLevelExpression();
		}

		/// <summary>
		/// Checks if the expression has references to Fields, UserContext, Code, CountRows, RowNumber, RunningValue or Level
		/// </summary>
		public static bool HasDataTimeRefs(this ExpressionInfo expression)
		{
			// Each check walks the tree on its own and the first hit returns true.
			if (expression.HasFieldRefs())
			{
				return true;
			}

			if (expression.HasCustomCodeRefs())
			{
				return true;
			}

			if (expression.HasUserContextRefs())
			{
				return true;
			}

			// The function check is unqualified, and the DataTimeFunctions lookup ignores case,
			// like the RunningValue test above.
			return expression
				.Flatten(t => t.Children())
				.Any(t =>
				{
					// Qualified calls such as X.RowNumber() are not counted.
					var f = t as FunctionExpressionInfo;
					if (f == null || f.Qualifier != null)
						return false;

					// RunningValue with a constant first argument is classed as page-level by
					// IsPageLevelExpression, so it is excluded here; RunningValue(1, Sum, Nothing)
					// gives false, RunningValue(Fields!A.Value, Sum, Nothing) gives true through
					// DataTimeFunctions.
					if (string.Equals(f.MethodName, "RunningValue", StringComparison.OrdinalIgnoreCase)
						&& f.Arguments.Length > 0 && f.Arguments[0].IsConstant)
						return false;

					return DataTimeFunctions.Contains(f.MethodName);
				});
		}

		private static bool HasFieldRefs(this ExpressionInfo e)
		{
			// True for any Fields reference or any GetFields call; these are two separate tree
			// walks.
			if (e.IsNullOrEmpty() || e.IsConstant)
				return false;

			return
				e.Flatten(t => t.Children()).Any(t => t.FindReference(ExpressionReferenceType.Fields) != null) ||
				e.Flatten(t => t.Children()).OfType<FunctionExpressionInfo>().Any(f => string.Equals(f.MethodName, "GetFields", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// The page-level test runs first, so an expression mixing Globals!PageNumber with
		/// Fields!A.Value returns false; swapping the order would change that result.
		/// </summary>
		public static bool IsDataTime(this ExpressionInfo e)
		{
			if (e.IsNullOrEmpty() || e.IsConstant)
				return false;

			if (e.IsPageLevelExpression())
				return false;

			if (e.HasDataTimeRefs())
			{
				return true;
			}

			if (e.HasParamsRefs())
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks if the expression has expressions that are evaluated at render-time.
		/// </summary>
		public static bool IsPageLevelExpression(this ExpressionInfo expression)
		{
			// Page-level means any node that is a Globals page property, any ReportItems reference
			// or call, a CumulativeTotal call, or RunningValue with a constant first argument.
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;

			return expression
				.Flatten(t => t.Children())
				.Any(t =>
				{
					// Matches forms such as Globals!PageNumber or Globals("TotalPages").
					if (IsPropertyRef(t, "Globals", PageProperties))
						return true;

					if (t.HasRefsToId(ExpressionReferenceType.ReportItems))
						return true;

					// Covers ReportItems("TextBox1") written as a call as well as CumulativeTotal.
					if (t.IsFunc(new[] { ExpressionReferenceType.ReportItems, "CumulativeTotal" }))
						return true;

					// The counterpart of the exclusion in HasDataTimeRefs, so a constant-argument
					// RunningValue is page-level rather than data-time.
					return IsFunc(t, "RunningValue", args => args.Length > 0 && args[0].IsConstant);
				});
		}

		public static IEnumerable<ExpressionInfo> GetCumulativeExprs(this ExpressionInfo expr)
		{
			// Lazily yields every CumulativeTotal or RunningValue node, nested ones included, with
			// no check of their arguments.
			return expr
				.Flatten(e => e.Children())
				.Where(e => e.IsFunc(new[] { "CumulativeTotal", "RunningValue" }));
		}

		/// <summary>
		/// Only an unqualified call whose name matches ignoring case reaches the predicate, which
		/// then decides from its arguments.
		/// </summary>
		private static bool IsFunc(ExpressionInfo t, string name, Func<ExpressionInfo[], bool> argumentsPredicate)
		{
			var f = t as FunctionExpressionInfo;
			if (f != null && f.Qualifier == null)
			{
				if (string.Equals(f.MethodName, name, StringComparison.OrdinalIgnoreCase))
				{
					return argumentsPredicate(f.Arguments);
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true if the given expression is or contains CumulativeTotal. 
		/// </summary>
		public static bool HasCumulativeTotal(ExpressionInfo e)
		{
			// Empty and constant expressions are rejected before the walk.
			if (e.IsNullOrEmpty() || e.IsConstant)
				return false;

			return e
				.Flatten(t => t.Children())
				.Any(t => IsCumulativeTotal(t))
				;
		}

		/// <summary>
		/// Qualified calls such as X.CumulativeTotal() are not matched; the name comparison ignores
		/// case.
		/// </summary>
		private static bool IsCumulativeTotal(ExpressionInfo t)
		{
			var f = t as FunctionExpressionInfo;

			if (f != null && f.Qualifier == null)
			{
				return string.Equals(f.MethodName, "CumulativeTotal", StringComparison.OrdinalIgnoreCase);
			}

			return false;
		}

		/// <summary>
		/// Checks if the expression has references to parameters
		/// </summary>
		public static bool HasParamsRefs(this ExpressionInfo e)
		{
			// The collection name is compared ignoring case, like the check for Code.
			return e.Flatten(t => t.Children())
				.OfType<IdentifierExpressionInfo>()
				.Any(t => string.Equals(t.Expression, ExpressionReferenceType.Parameters, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Checks if the expression has references to custom code.
		/// </summary>
		public static bool HasCustomCodeRefs(this ExpressionInfo e)
		{
			// Compares each identifier node's Expression text with "Code" ignoring case.
			return e.Flatten(t => t.Children())
				.OfType<IdentifierExpressionInfo>()
				.Any(t => t.Expression.Equals("Code", StringComparison.OrdinalIgnoreCase));
		}

		private static bool HasUserContextRefs(this ExpressionInfo e)
		{
			// This comparison is case-sensitive, unlike the Code and Parameters checks.
			return e.Flatten(t => t.Children())
				.OfType<IdentifierExpressionInfo>()
				.Any(t => t.Expression == "UserContext");
		}

		public static bool IsThemeExpression(this ExpressionInfo expr)
		{
			// True when any reference to the Theme identifier is found.
			var res = expr.HasRefsToId("Theme");
			return res;
		}

		public static bool IsCompoundExpression(this ExpressionInfo expr)
		{
			// The null-conditional makes a null expr return false; only a compound node that is an
			// expression gives true.
			if (expr?.IsExpression == true)
			{
				return expr is CompoundExpressionInfo;
			}

			return false;
		}

		public static bool HasMeReferences(this ExpressionInfo expr)
		{
			return expr.HasRefsToId("Me");
		}

		private static bool HasDocumentMapProperty(this ExpressionInfo expr, string propertyName)
		{
			if (expr != null && expr.IsExpression)
			{
				// Matches DocumentMap!Path style identifiers and DocumentMap("Path") style calls
				// through IsPropertyRef.
				return expr.Flatten(x => x.Children()).Any(x => IsPropertyRef(x, DocumentMapId, propertyName));
			}

			return false;
		}

		public static bool HasDocumentMapReferences(this ExpressionInfo expr)
		{
			// Any reference to DocumentMap counts, whatever property is used.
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

		public static bool IsThemeConstantsExpression(this ExpressionInfo expression)
		{
			// Matches calls such as Theme.Constants(...): the method name and the Theme qualifier
			// both compare ignoring case, and an unqualified Constants call does not count.
			if (expression.IsNullOrEmpty() || expression.IsConstant)
				return false;

			return expression
				.Flatten(t => t.Children())
				.Any(x =>
				{
					var t = x as FunctionExpressionInfo;
					if (t == null)
						return false;

					if (!string.Equals(t.MethodName, "Constants", StringComparison.OrdinalIgnoreCase))
						return false;

					var info = t.Qualifier as IdentifierExpressionInfo;
					if (info != null)
					{
						return string.Equals(info.Identifier, "Theme", StringComparison.OrdinalIgnoreCase);
					}

					return false;
				});
		}

		public static bool HasCumulativeExpressions(this ExpressionInfo e)
		{
			// True for Globals!CumulativePageNumber, Globals!CumulativeTotalPages or a
			// CumulativeTotal call anywhere in the tree.
			if (e.IsNullOrEmpty() || e.IsConstant)
				return false;

			var result = e
			.Flatten(t => t.Children())
				.Any(t => t.IsPropertyRef("Globals", new[]
				{
					"CumulativePageNumber",
					"CumulativeTotalPages"
				}) || t.IsFunc(new[] { "CumulativeTotal" }));
			return result;
		}

		public static bool IsPropertyRef(this ExpressionInfo e, string collectionName, params string[] properties)
		{
			// Three forms match: Collection!Property identifiers, unqualified one-argument calls
			// named after the collection such as Globals("PageNumber"), and one-argument calls
			// qualified by the collection whatever their method name.
			var i = e as IdentifierExpressionInfo;
			if (i != null)
			{
				// The identifier form uses Array Contains with default string equality, so
				// property names here are case-sensitive, unlike the call forms that go through
				// the Contains helper.
				var result = properties.Contains(i.Identifier) && i.Qualifier.IsId(collectionName);
				return result;
			}

			var f = e as FunctionExpressionInfo;
			if (f != null && f.Arguments.Length == 1)
			{
				if (f.Qualifier == null &&
				    string.Equals(f.MethodName, collectionName, StringComparison.OrdinalIgnoreCase))
				{
					// The argument must evaluate to a constant naming a property, e.g.
					// "PageNumber".
					var arg = f.Arguments[0];
					return arg != null && Contains(properties, arg.EvalConst());
				}
				if (f.Qualifier.IsId(collectionName))
				{
					var arg = f.Arguments[0];
					if (arg != null)
					{
						return Contains(properties, arg.EvalConst());
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A null value converts to an empty string and so matches no listed property; "pagenumber"
		/// matches "PageNumber" because the comparison ignores case.
		/// </summary>
		private static bool Contains(string[] values, object value)
		{
			var name = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

			var result = values.Any(p => StringComparer.InvariantCultureIgnoreCase.Equals(p, name));
			return result;
		}

		public static ExpressionInfo ReplaceFields(ExpressionInfo expression,
			Func<ExpressionInfo, ExpressionInfo, ExpressionInfo> replaceField)
		{
			// The callback receives the node and the Fields reference found in it, and its result
			// replaces that whole node.
			if (expression == null)
				return null;
			if (replaceField == null)
				throw new ArgumentNullException(nameof(replaceField));

			if (expression is FunctionExpressionInfo)
			{
				// Call forms such as Fields("A") are handed to the callback as a whole call.
				var field = expression.FindReference(ExpressionReferenceType.Fields);
				if (field != null)
					return replaceField((FunctionExpressionInfo)expression, field);

				if (((FunctionExpressionInfo)expression).Qualifier == null)
				{
					// Unqualified Lookup and LookupSet calls are returned unchanged, their
					// arguments included, so fields inside them are not replaced.
					if (((FunctionExpressionInfo)expression).MethodName == "Lookup" ||
							((FunctionExpressionInfo)expression).MethodName == "LookupSet")
						return (FunctionExpressionInfo)expression;
				}

				// Other calls are rebuilt with empty text, keeping ResultType and MethodName,
				// after the qualifier and each argument are processed.
				var qualifier = ReplaceFields(((FunctionExpressionInfo)expression).Qualifier, replaceField);
				var args = ((FunctionExpressionInfo)expression).Arguments.Select(a => ReplaceFields(a, replaceField));
				return new FunctionExpressionInfo(string.Empty, expression.ResultType, qualifier, ((FunctionExpressionInfo)expression).MethodName, args.ToArray());
			}
			
			if (expression is CompoundExpressionInfo )
			{
				// Both operands are processed and the operator is kept.
				var left = ReplaceFields(((CompoundExpressionInfo)expression).InfoLeft, replaceField);
				var right = ReplaceFields(((CompoundExpressionInfo)expression).InfoRight, replaceField);
				return new CompoundExpressionInfo(string.Empty, expression.ResultType, left, right, ((CompoundExpressionInfo)expression).OperatorType);
			}

			if (expression is IntrinsicCastExpressionInfo)
			{
				// The cast's operand is processed; ResultType and IntrinsicType are kept.
				var val = ReplaceFields(((IntrinsicCastExpressionInfo) expression).Value, replaceField);
				return new IntrinsicCastExpressionInfo(string.Empty, val, expression.ResultType,
					((IntrinsicCastExpressionInfo)expression).IntrinsicType);
			}

			if (expression is IdentifierExpressionInfo)
			{
				// Fields!A.Value, whose qualifier references Fields and whose identifier is Value,
				// goes to the callback; any other identifier has its qualifier processed and is
				// rebuilt.
				var field = ((IdentifierExpressionInfo)expression).Qualifier.FindReference(ExpressionReferenceType.Fields);
				if (field != null && string.Equals(((IdentifierExpressionInfo)expression).Identifier, "Value",
					             StringComparison.OrdinalIgnoreCase))
				{
					return replaceField((IdentifierExpressionInfo)expression, field);
				}
				var qualifier = ReplaceFields(((IdentifierExpressionInfo)expression).Qualifier, replaceField);
				return new IdentifierExpressionInfo(string.Empty, ((IdentifierExpressionInfo)expression).ResultType, qualifier,
					((IdentifierExpressionInfo)expression).Identifier);
			}

			
			// Constants and any other node kinds come back as the same instance.
			return expression;
		}

		/// <summary>
		/// Replaces RowNumber() function with <see cref="ConstantExpressionInfo"/>
		/// with value of <paramref name="rowNumber"/>
		/// </summary>
		/// <param name="expression">Expression to analize.</param>
		/// <param name="rowNumber">Number to change to.</param>
		/// <returns>Processed expression with replaced RowNumber or the original expression.</returns>
		public static ExpressionInfo ReplaceRowNumber(ExpressionInfo expression, int rowNumber)
		{
			// Example: RowNumber(Nothing) + 1 with rowNumber 5 becomes a compound of the integer
			// constant 5 and 1; identifier and NewExpressionInfo nodes are not descended into.
			if (expression is FunctionExpressionInfo)
			{
				var fx = (FunctionExpressionInfo)expression;
				if (fx != null && fx.Qualifier == null && string.Equals(fx.MethodName, "RowNumber", StringComparison.OrdinalIgnoreCase))
				{
					return new ConstantExpressionInfo(string.Empty, rowNumber, ExpressionResultType.Integer, false);
				}

				// A null qualifier passes through, since null fails every type test and is
				// returned as is.
				var qualifier = ReplaceRowNumber(fx.Qualifier, rowNumber);
				var args = fx.Arguments.Select(a => ReplaceRowNumber(a, rowNumber));
				return new FunctionExpressionInfo(string.Empty, expression.ResultType, qualifier, fx.MethodName,
					args.ToArray());
			}

			if (expression is CompoundExpressionInfo)
			{
				var com = (CompoundExpressionInfo)expression;
				var left = ReplaceRowNumber(com.InfoLeft, rowNumber);
				var right = ReplaceRowNumber(com.InfoRight, rowNumber);
				return new CompoundExpressionInfo(string.Empty, expression.ResultType, left, right, com.OperatorType);
			}

			var cast = expression as IntrinsicCastExpressionInfo;
			if (cast != null)
			{
				var val = ReplaceRowNumber(cast.Value, rowNumber);
				return new IntrinsicCastExpressionInfo(string.Empty, val, cast.ResultType, cast.IntrinsicType);
			}

			return expression;
		}

		public static ExpressionInfo Replace(this ExpressionInfo expr, Func<ExpressionInfo, Tuple<ExpressionInfo, bool>> replaceFn)
		{
			// The callback returns the replacement node and a flag; false makes the replacement
			// final, true means its children are processed in turn.
			var replaced = replaceFn(expr);
			expr = replaced.Item1;

			if (!replaced.Item2)
			{
				return expr;
			}

			// Children are processed on the replacement, not on the original node; null children
			// stay null.
			if (expr is CompoundExpressionInfo compExpr)
			{
				return new CompoundExpressionInfo("",
					compExpr.ResultType,
					compExpr.InfoLeft.Replace(replaceFn),
					compExpr.InfoRight?.Replace(replaceFn),
					compExpr.OperatorType);
			}
			else if (expr is FunctionExpressionInfo funcExpr)
			{
				return new FunctionExpressionInfo("",
					funcExpr.ResultType,
					funcExpr.Qualifier?.Replace(replaceFn),
					funcExpr.MethodName,
					funcExpr.Arguments.Select(x => x.Replace(replaceFn)).ToArray());
			}
			else if (expr is IntrinsicCastExpressionInfo castExpr)
			{
				return new IntrinsicCastExpressionInfo("",
					castExpr.Value?.Replace(replaceFn),
					castExpr.ResultType,
					castExpr.IntrinsicType);
			}
			else if (expr is IdentifierExpressionInfo identExpr)
			{
				return new IdentifierExpressionInfo("",
					identExpr.ResultType,
					identExpr.Qualifier?.Replace(replaceFn),
					identExpr.Identifier);
			}
			else if (expr is NewExpressionInfo newExpr)
			{
				// QualifierName is kept as written and only the arguments are processed.
				return new NewExpressionInfo("",
					newExpr.ResultType,
					newExpr.QualifierName,
					newExpr.Arguments.Select(x => x.Replace(replaceFn)).ToArray());
			}

			// Node kinds without children are returned after the callback, with nothing to descend
			// into.
			return expr;
		}

		private static IEnumerable<AggregateInfo> GetAggregates(this ExpressionInfo e)
		{
			// Gives one AggregateInfo per aggregate call, nested ones included, so
			// Sum(Count(Fields!A.Value)) gives two.
			var aggregates = e
				.Flatten(x => x.Children())
				.Select(f => new {f, a = DescribeExpr(f)})
				.Where(a => a.a != null)
				.Select(a => a.a);

			return aggregates;
		}

		private static AggregateInfo DescribeExpr(ExpressionInfo expr)
		{
			// Only function nodes can be aggregates; every other node gives null and is filtered
			// out.
			var fx = expr as FunctionExpressionInfo;
			if (fx == null)
				return null;

			return Describe(fx);
		}

		/// <summary>
		/// Returns describing info for an aggregate expression or null.
		/// </summary>
		private static AggregateInfo Describe(FunctionExpressionInfo expr)
		{
			// Qualified calls and names not in Aggregates are not aggregates.
			if (expr != null && expr.Qualifier == null && Aggregates.Contains(expr.MethodName))
			{
				return DescribeImpl(expr.MethodName, expr.Arguments);
			}
			return null;
		}

		/// <summary>
		/// With isRunningValue set, a recursive call gives null and a missing scope counts as an
		/// explicit Nothing scope.
		/// </summary>
		private static AggregateInfo DescribeImpl(string fn, ExpressionInfo[] args, bool isRunningValue = false)
		{
			if (fn == null)
				return null;

			// argc is the index of the first optional argument; a negative value means the call is
			// not a valid aggregate.
			var argc = ArgumentCount(fn, args);

			if (argc < 0)
				return null;

			// Too few arguments, e.g. DistinctSum(x) with one argument, is not treated as an
			// aggregate.
			if (args.Length < argc)
				return null;

			var scopeName = string.Empty;
			var hasNothingScope = false;
			var isRecursive = false;

			ResolveParams(args, argc, ref scopeName, ref hasNothingScope, ref isRecursive);

			if (isRunningValue)
			{
				if (isRecursive)
					return null;

				if (string.IsNullOrEmpty(scopeName))
				{
					hasNothingScope = true;
				}
			}

			// Example: Count(x, Nothing) gives an empty scope name but a Nothing scope, so
			// IsScopeSpecified is true.
			return new AggregateInfo {IsScopeSpecified = hasNothingScope || !string.IsNullOrEmpty(scopeName)};
		}

		/// <summary>
		/// Examples: Sum(x, "G") gives 1; CountRows("G") gives 0; DistinctSum(v, k, "G") gives 2;
		/// AggregateIf(c, "Sum", x, "G") gives 3; AggregateIf(c, "CountRows", "G") gives 2;
		/// AggregateIf(c, "DistinctSum", v, k, "G") gives 4.
		/// </summary>
		private static int ArgumentCount(string fn, ExpressionInfo[] args)
		{
			switch (fn)
			{
				case "AggregateIf":
					if (args.Length < 2)
					{
						return -1;
					}
					// The inner function name may be a bare identifier or a constant string, as
					// EvalScopeName accepts both.
					var fnName = EvalScopeName(args[1]);
					if (!Aggregates.Contains(fnName))
					{
						return -1;
					}
					// Nesting AggregateIf inside AggregateIf is rejected.
					if (fnName == "AggregateIf")
					{
						return -1;
					}
					switch (fnName)
					{
						case "CountRows":
							return 2;
						case "DistinctSum":
							return 4;
						default:
							return 3;
					}
				case "CountRows":
					return 0;
				case "DistinctSum":
					return 2;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Reads at most three optional arguments from index: an optional Simple or Recursive mode
		/// followed by a scope, or a scope followed by a recursion flag. resolvedParam 0 means
		/// nothing read, 1 mode read, 2 scope read, 3 done. Example: Count(x, "Group1", Recursive)
		/// gives scope "Group1" and isRecursive true.
		/// </summary>
		private static void ResolveParams(ExpressionInfo[] args, int index, ref string scopeName, ref bool isNothingScope, ref bool isRecursive)
		{
			var resolvedParam = 0;
			while (resolvedParam < 3 && index < args.Length)
			{
				var eval = EvalScopeName(args[index]);
				
				if (resolvedParam == 0)
				{
					var simpleScope = string.Equals(eval, "Simple", StringComparison.OrdinalIgnoreCase);
					if (simpleScope || string.Equals(eval, "Recursive", StringComparison.OrdinalIgnoreCase))
					{
						isRecursive = string.Equals(eval, "Recursive", StringComparison.OrdinalIgnoreCase);
						resolvedParam = 1;
					}
					else
					{
						// A literal Nothing scope is recorded as explicit even though the scope
						// name stays empty.
						isNothingScope = args[index] is NothingExpressionInfo;
						scopeName = isNothingScope ? string.Empty : eval;
						resolvedParam = 2;
					}
				}
				else if (resolvedParam == 1)
				{
					isNothingScope = args[index] is NothingExpressionInfo;
					scopeName = isNothingScope ? string.Empty : eval;
					resolvedParam = 3;
				}
				else
				{
					// After a scope, only the text "Recursive" sets the flag; any other value
					// clears it.
					isRecursive = string.Equals(eval, "Recursive", StringComparison.OrdinalIgnoreCase);
					resolvedParam = 3;
				}
				index++;
			}
		}

		/// <summary>
		/// A bare unqualified identifier yields its own name, so Sum(x, Group1) and Sum(x,
		/// "Group1") both give Group1; anything else is evaluated as a constant string.
		/// </summary>
		internal static string EvalScopeName(ExpressionInfo e)
		{
			var i = e as IdentifierExpressionInfo;
			if (i != null)
			{
				if (i.Qualifier == null)
				{
					return i.Identifier;
				}
			}
			return e.EvalConstString();
		}
	}
}
