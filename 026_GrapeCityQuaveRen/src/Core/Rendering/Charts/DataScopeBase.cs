/*
 * Wraps one node of a data tree together with the content definition that describes it, so
 * expressions can be evaluated against that node and named child regions can be opened as scopes
 * of their own. Evaluate first looks an expression up in a field index map built from the
 * content's field list and returns the stored value at that position; anything else goes to the
 * evaluation context. GetRegion searches the content's regions, looking one level into data sets,
 * and the private overload picks the scope type by region kind. Equality and hash code follow the
 * wrapped tree node.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Expressions;
using List0 = GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.List;
using Tablix2 = GrapeCity.Enterprise.Data.DataEngine.DataTree<object>.Tablix;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal abstract class DataScopeBase : IDataScopeInternal, IDataScope, IExpressionEvaluatorService
	{
		/// <summary>
		/// Position of each field expression within Scope.Values; reused when passed to the
		/// constructor, otherwise built from the content.
		/// </summary>
		private readonly FieldIndexMap _contentInfo;

		public Content DataContent { get; private set; }
		public DataTree<object>.Scope Scope { get; private set; }

		public int Id
		{
			get { return Scope.Id; }
		}

		/// <summary>
		/// Content, scope and evaluation context are required; a null parents array becomes an
		/// empty one.
		/// </summary>
		protected DataScopeBase(Content content, DataTree<object>.Scope scope, IEvaluationContext evaluationContext, IDataScope[] parents, FieldIndexMap contentInfo = null)
		{
			if (content == null) throw new ArgumentNullException(nameof(content));
			if (scope == null) throw new ArgumentNullException(nameof(scope));
			if (evaluationContext == null) throw new ArgumentNullException(nameof(evaluationContext));
			_contentInfo = contentInfo ?? new FieldIndexMap(content);
			DataContent = content;
			Scope = scope;
			Parents = parents ?? new IDataScope[0];
			EvaluationContext = evaluationContext;
		}

		public virtual string Name
		{
			get { return string.Empty; }
		}

		public IDataScope[] Parents { get; private set; }

		/// <summary>
		/// The index goes straight into Scope.Values with no range check.
		/// </summary>
		public object GetFieldValue(int index)
		{
			return Scope.Values[index];
		}

		public IEvaluationContext EvaluationContext { get; private set; }

		/// <summary>
		/// For content fields [A, B] and an expression equal to B, the result is Scope.Values[1]
		/// and nothing is evaluated. Constants skip the lookup, and a null expression gives null.
		/// </summary>
		public object Evaluate(ExpressionInfo expression)
		{
			if (expression == null)
				return null;
			int fieldIndex;
			if (!expression.IsConstant && (fieldIndex = _contentInfo.GetFieldIndex(expression)) >= 0)
				return Scope.Values[fieldIndex];
			return EvalServiceExtension.Evaluate(expression, EvaluationContext);
		}

		/// <summary>
		/// Every expression, including null, is reported as valid.
		/// </summary>
		public bool IsValid(ExpressionInfo expression)
		{
			return true;
		}

		/// <summary>
		/// The first match in region order wins. For a data set, its inner regions are searched,
		/// and the matching inner region is read from the child scope at the data set's position.
		/// If nothing matches, the result is null.
		/// </summary>
		public IDataScopeInternal GetRegion(string name)
		{
			for (var i = 0; i < DataContent.Regions.Length; ++i)
			{
				var region = DataContent.Regions[i];
				switch (region)
				{
					case DataSet set:
						var ind = Array.FindIndex(set.Content.Regions, r => r.Name == name);
						if (ind >= 0)
							return GetRegion(set.Content, Scope.Regions[i].Scope, ind);
						break;
					case Region r when r.Name == name:
						return GetRegion(DataContent, Scope, i);
				}
			}

			return null;
		}

		private IDataScopeInternal GetRegion(Content content, DataTree<object>.Scope scope, int index)
		{
			// A null or empty scope gives the shared Empty list or tablix instead of casting the
			// region slot.
			switch (content.Regions[index])
			{
				case List list:
					var cList = scope.IsNull || scope.IsEmpty ? List0.Empty : (List0)scope.Regions[index];
					return new GroupDataScope(list, cList, EvaluationContext, this);
				case Tablix t:
					var cTablix = scope.IsNull || scope.IsEmpty ? Tablix2.Empty : (Tablix2)scope.Regions[index];
					return new TablixDataScope(t, cTablix, EvaluationContext, this);
			}

			// Any other region kind is read as a list-shaped slot with the same empty fallback.
			var tl = scope.IsNull || scope.IsEmpty ? List0.Empty : (List0)scope.Regions[index];
			switch (content.Regions[index])
			{
				// A subreport whose report name starts with "$" and has data is unwrapped: the
				// call recurses into its first region's content, using the first region scope of
				// the first group.
				case Subreport subreport when subreport.Report.Name.StartsWith("$") && !ReferenceEquals(tl, List0.Empty):
					return GetRegion(subreport.Report.Content.Regions[0].Content, tl.Groups[0].Regions[0].Scope, 0);
				case Subreport subreport:
					return new SubreportDataScope(subreport, tl, EvaluationContext, this);
				// Other regions become a group member over the list's scope and the region's
				// content.
				default:
					return new GroupMember(tl.Name, content.Regions[index].Content, tl.Scope, EvaluationContext, this, null, null);
			}
		}

		/// <summary>
		/// Comparing by Scope keeps Equals consistent with GetHashCode.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			if (ReferenceEquals(obj, this))
				return true;
			if (obj is DataScopeBase dataScope)
				return Equals(Scope, dataScope.Scope);
			return false;
		}

		public override int GetHashCode()
		{
			return Scope.GetHashCode();
		}
	}
}
