/*
 * Pairs a content definition with one node of a data tree and evaluates report expressions against
 * that node. Expressions that the content maps to a field are read straight from the node's
 * values. All others go to the report evaluator with the shared evaluation context. Named regions
 * are found by searching the content's regions, looking one level into data sets. Each match is
 * wrapped in a list, tablix, subreport or simple region scope that has this scope as its parent.
 * Two scopes are equal when their tree nodes are equal.
 */
using System;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Def;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using ListDef = GrapeCity.Enterprise.Data.DataEngine.Def.List;
using TablixDef = GrapeCity.Enterprise.Data.DataEngine.Def.Tablix;

namespace GrapeCity.QuaveRen.Rendering.Data
{
	abstract class DataScopeBase : IDataScopeInternal, IDataScope, IExpressionEvaluatorService
	{
		public Content DataContent { get; private set; }
		public DataTree<object>.Scope Scope { get; private set; }
		public int Id => Scope.Id;

		/// <summary>
		/// Content, scope and evaluation context must be non-null, or ArgumentNullException is
		/// thrown; a null parents array becomes an empty one.
		/// </summary>
		protected DataScopeBase(Content content, DataTree<object>.Scope scope, IEvaluationContext evaluationContext, IDataScope[] parents)
		{
			if (content == null)
				throw new ArgumentNullException(nameof(content));
			if (scope == null)
				throw new ArgumentNullException(nameof(scope));
			if (evaluationContext == null)
				throw new ArgumentNullException(nameof(evaluationContext));

			DataContent = content;
			Scope = scope;
			Parents = parents ?? new IDataScope[0];
			EvaluationContext = evaluationContext;
		}

		/// <summary>
		/// A child scope inherits the parent's evaluation context, and that parent is its only
		/// entry in Parents.
		/// </summary>
		protected DataScopeBase(Content content, DataTree<object>.Scope scope, IDataScopeInternal parent)
			: this(content, scope, parent.EvaluationContext, new IDataScope[] { parent })
		{
		}

		/// <summary>
		/// Copies the content and tree node of an existing scope but drops its parents and uses the
		/// given evaluation context instead.
		/// </summary>
		protected DataScopeBase(DataScopeBase current, IEvaluationContext evaluationContext)
		{
			DataContent = current.DataContent;
			Scope = current.Scope;
			Parents = new IDataScope[0];
			EvaluationContext = evaluationContext;
		}

		public virtual string Name => string.Empty;

		public IDataScope[] Parents { get; private set; }

		public object GetFieldValue(int index) => Scope.Values[index];

		public IEvaluationContext EvaluationContext { get; private set; }

		/// <summary>
		/// A null expression yields null. A non-constant expression with a field index of 0 or more
		/// is answered from the node's values without running the evaluator.
		/// </summary>
		public object Evaluate(ExpressionInfo expression)
		{
			if (expression == null)
				return null;
			if (!expression.IsConstant)
			{
				int index = DataContent.IndexOfField(expression);
				if (index >= 0)
					return Scope.Values[index];
			}
			return ReportEval.Evaluate(expression, EvaluationContext);
		}

		public bool IsValid(ExpressionInfo expression) => true;

		/// <summary>
		/// Returns the first match in region order, or null if none matches. For a data set at
		/// position i, its own content regions are searched, and the data set's child node at that
		/// same i supplies the data.
		/// </summary>
		public IDataScopeInternal GetRegion(string name)
		{
			for (int i = 0; i < DataContent.Regions.Length; i++)
			{
				var region = DataContent.Regions[i];
				var reportSection = region as DataSet;
				var regionName = name;
				if (reportSection != null)
				{
					var pos = Array.FindIndex(reportSection.Content.Regions, r => r.Name == regionName);
					if (pos < 0)
						continue;
					return GetRegion(reportSection.Content, Scope.Regions[i].Scope, pos);
				}

				if (region.Name == regionName)
					return GetRegion(DataContent, Scope, i);
			}
			return null;
		}

		private IDataScopeInternal GetRegion(Content content, DataTree<object>.Scope scope, int index)
		{
			var def = content.Regions[index];
			var list = def as ListDef;
			if (list != null)
			{
				// An empty node, or one with no regions, gives the empty list, so Regions[index]
				// is never read in that case.
				var l = (scope.IsEmpty || scope.Regions.Length == 0) ? DataTree<object>.List.Empty : (DataTree<object>.List)scope.Regions[index];
				return new ListData(list, l, EvaluationContext, this);
			}

			var tablix = def as TablixDef;
			if (tablix != null)
			{
				var t = scope.IsEmpty ? DataTree<object>.Tablix.Empty : (DataTree<object>.Tablix)scope.Regions[index];
				return new TablixData(tablix, t, EvaluationContext, this);
			}

			// Subreports and all remaining region kinds read their data from a list node.
			var l2 = scope.IsEmpty ? DataTree<object>.List.Empty : (DataTree<object>.List)scope.Regions[index];

			var subrept = def as Subreport;
			if (subrept != null)
			{
				// A subreport whose report name starts with "$" and that has data is not wrapped.
				// Instead, its report's first region is resolved against the node of the first
				// region in the list's first group, at index 0.
				if (subrept.Report.Name.StartsWith("$") && !ReferenceEquals(l2, DataTree<object>.List.Empty))
				{
					return GetRegion(subrept.Report.Content.Regions[0].Content, l2.Groups[0].Regions[0].Scope, 0);
				}
					
				return new SubreportData(subrept, l2, EvaluationContext, this);
			}
			// Any other region kind becomes a simple region over the list node's own scope.
			return new SimpleRegionData(l2.Name, def.Content, l2.Scope, EvaluationContext, this, null);
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(obj, null))
				return false;
			if (object.ReferenceEquals(obj, this))
				return true;
			var other = obj as DataScopeBase;
			if (other != null)
				return object.Equals(Scope, other.Scope);

			return false;
		}

		/// <summary>
		/// Hashes only Scope, which matches Equals comparing only Scope.
		/// </summary>
		public override int GetHashCode() => Scope.GetHashCode();
	}
}
