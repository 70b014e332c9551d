/*
 * Carries what one data-processing step works with: the record set provider, the current records,
 * the expression context and an optional parent query context. MakeContext derives child contexts
 * that share the provider, expression context and parent but take new records and/or a scope id. A
 * derived context never inherits ScopeId; it gets the argument, which defaults to null.
 * IContext.App exposes the same expression context.
 */
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using static GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	/// <summary>
	/// Store data processing context.
	/// </summary>
	internal sealed class ExecutionContext : IContext
	{
		public ExecutionContext(RecordSetProvider dataSets, RecordSet data, IExpressionContext expressionContext, ExecutionContext parentQueryContext = null)
		{
			DataSets = dataSets;
			// Null records become RecordSet.Empty, so Data starts non-null here.
			Data = data ?? RecordSet.Empty;
			ExpressionContext = expressionContext;
			ParentQueryContext = parentQueryContext;
		}

		/// <summary>
		/// Used only by MakeContext; it copies everything except Data and ScopeId, which the
		/// caller's initializer sets.
		/// </summary>
		private ExecutionContext(ExecutionContext current, RecordSet data)
		{
			DataSets = current.DataSets;
			Data = data;
			ExpressionContext = current.ExpressionContext;
			ParentQueryContext = current.ParentQueryContext;
		}

		/// <summary>
		/// Only MakeContext sets this, so contexts from the public constructor have a null ScopeId.
		/// </summary>
		public int? ScopeId { get; private set; }
		public RecordSetProvider DataSets { get; private set; }
		public RecordSet Data { get; private set; }
		public IExpressionContext ExpressionContext { get; private set; }
		IExpressionContext IContext.App { get { return ExpressionContext; } }

		public ExecutionContext MakeContext(RecordSet data, int? scopeId = null)
		{
			if (data == null)
			{
				// The private constructor does not substitute RecordSet.Empty, so null is rejected
				// here instead.
				throw new ArgumentNullException("data");
			}

			return new ExecutionContext(this, data) { ScopeId = scopeId };
		}

		public ExecutionContext MakeContext(int? scopeId = null)
		{
			// Keeps the current records and changes only the scope; calling without an argument
			// clears ScopeId to null.
			return new ExecutionContext(this, this.Data) { ScopeId = scopeId };
		}

		/// <summary>
		/// The internal setter lets code in the same assembly attach or replace the parent after
		/// construction.
		/// </summary>
		public ExecutionContext ParentQueryContext { get; internal set; }
	}
}
