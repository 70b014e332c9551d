/*
 * Represents one row or column member of a tablix as an evaluation scope, joining its definition
 * with its data node and holding a lazily built child collection and an optional header cell.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using DataTree = GrapeCity.Enterprise.Data.DataEngine.DataTree<object>;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Data
{
	internal sealed class TablixDataMember : DataScopeBase
	{
		/// <summary>
		/// A header missing on either side falls back to empty content and a null scope, so the
		/// base scope always has something to evaluate.
		/// </summary>
		public TablixDataMember(TablixMember def, DataTree.TablixMember data, int defIndex, IDataScope parent, IEvaluationContext evalContext,
			Func<TablixDataMember, IEnumerable<TablixDataMember>> createChildren) :
			base(def.Header ?? Content.Empty, data.Header ?? DataTree.Scope.Null, evalContext, new IDataScope[] { parent }, null)
		{
			Definition = def;
			Data = data;
			DefIndex = defIndex;
			// Definition, Data and DefIndex must be set first, because the factory reads them from
			// this instance when it builds the children.
			Members = createChildren(this).ToLazyItemCollection();
			Header = Definition.Header == null || Data.Header == null ? null :
				new TablixDataCell(Definition.Header, Data.Header, evalContext, new IDataScope[] { this });
		}

		/// <summary>
		/// The group name is used only for a grouped, non-collection member; otherwise the base
		/// name applies.
		/// </summary>
		public override string Name => Definition.Group == null || IsCollection ? base.Name : Definition.Group.Name;

		public int DefIndex { get; private set; }
		public TablixMember Definition { get; private set; }
		public DataTree.TablixMember Data { get; private set; }
		public int Index => Data.Id;
		public bool IsCollection => Data.IsCollection;
		public IDataScopeInternal Header { get; private set; }
		public IItemCollection<TablixDataMember> Members { get; private set; }
	}
}
