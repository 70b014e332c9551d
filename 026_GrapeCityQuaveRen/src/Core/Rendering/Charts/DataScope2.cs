/*
 * Holds one row of field values together with the context used to evaluate expressions. Evaluate
 * looks up a non-constant expression among the content's fields and returns the stored value at
 * that index. Any other expression is evaluated against the evaluation context. IncreaseRowNumber
 * builds a sibling scope from an existing one, with the same name, parents and context, in which
 * the RowNumber field is one higher and the fields that depend on it are recomputed.
 */
#region Using directives

using System;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

#endregion

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class DataScope2 : IDataScopeInternal, IExpressionEvaluatorService
	{
		/// <summary>
		/// If the content has no "=RowNumber()" field, the source is returned as is. Otherwise the
		/// values are copied, the row number is raised, and each other field containing RowNumber
		/// is recomputed. For example, a stored 4 becomes 5, and a field "=RowNumber()*10" is
		/// rewritten with 5 substituted and then evaluated.
		/// </summary>
		public static IDataScopeInternal IncreaseRowNumber(IDataScopeInternal source)
		{
			var fieldIndex = source.DataContent.IndexOfField(s_rowNumberExpression);
			if (fieldIndex < 0)
				return source;
			var scope = source.Scope;
			// ToArray gives a new array, so the source scope's values stay untouched while the new
			// row is built.
			var values = scope.Values.ToArray();
			var rowNumberValue = Convert.ToInt32(values[fieldIndex], CultureInfo.InvariantCulture) + 1;
			values[fieldIndex] = rowNumberValue;
			for (var i = 0; i < source.DataContent.Fields.Length; ++i)
			{
				var ei = source.DataContent.Fields[i];
				if (!Equals(ei, s_rowNumberExpression) && ExpressionInfoExtensions.ContainsRowNumber(ei))
				{
					var ei2 = ExpressionInfoExtensions.ReplaceRowNumber(ei, rowNumberValue);
					// The rewritten expression is evaluated through the source scope, so any field
					// lookup it hits returns the source's pre-increment values.
					values[i] = source.Evaluate(ei2);
				}
			}
			// The new scope keeps the source's id.
			return new DataScope2(source, source.DataContent, new DataTree<object>.Scope(values, scope.Id));
		}

		internal DataScope2(string name, IDataScope[] parents, IEvaluationContext evaluationContext, Content context, DataTree<object>.Scope scope)
		{
			Name = name;
			Parents = parents;
			EvaluationContext = evaluationContext;
			DataContent = context;
			Scope = scope;
		}

		private DataScope2(IDataScopeInternal source, Content content, DataTree<object>.Scope scope)
		{
			Name = source.Name;
			Parents = source.Parents;
			EvaluationContext = source.EvaluationContext;
			DataContent = content;
			Scope = scope;
		}

		public string Name { get; private set; }

		public IDataScope[] Parents { get; private set; }

		public int Id => Scope.Id;

		public DataTree<object>.Scope Scope { get; private set; }

		public Content DataContent { get; private set; }

		public IEvaluationContext EvaluationContext { get; private set; }

		/// <summary>
		/// A null expression yields null. Constants skip the field lookup and go straight to the
		/// evaluation context.
		/// </summary>
		public object Evaluate(ExpressionInfo expression)
		{
			if (expression == null)
				return null;
			if (!expression.IsConstant)
				if (DataContent.IndexOfField(expression) is int index && index >= 0)
					return Scope.Values[index];
			return expression.Evaluate(EvaluationContext);
		}

		public bool IsValid(ExpressionInfo expression)
		{
			return expression.IsValid();
		}

		public object GetFieldValue(int index)
		{
			return Scope.Values[index];
		}

		public IDataScopeInternal GetRegion(string name)
		{
			return null;
		}

		/// <summary>
		/// Matched with Equals against each field to find the row number column.
		/// </summary>
		static readonly ExpressionInfo s_rowNumberExpression = "=RowNumber()";
	}
}
