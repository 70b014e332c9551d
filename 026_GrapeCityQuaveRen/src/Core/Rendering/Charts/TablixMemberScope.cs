/*
 * Scope for one tablix row or column member, pairing its definition with its data-tree node. The
 * constructor passes itself to a supplied factory that builds child members lazily, so the subtree
 * unfolds only as Members is read.
 */
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class TablixMemberScope : DataScopeBase
	{
		private int defIndex;
		private TablixMember def;
		private DataTree<object>.TablixMember data;
		private IDataScopeInternal header;
		private IItemCollection<TablixMemberScope> members;

		/// <summary>
		/// Missing header definition or data is replaced by Content.Empty and Scope.Null before
		/// reaching the base.
		/// </summary>
		public TablixMemberScope(
			TablixMember def,
			DataTree<object>.TablixMember data,
			int defIndex,
			IDataScope parent,
			IEvaluationContext evalContext,
			Func<TablixMemberScope, System.Collections.Generic.IEnumerable<TablixMemberScope>> createChildren)
			: base(def.Header ?? Content.Empty, data.Header ?? DataTree<object>.Scope.Null, evalContext, new IDataScope[] { parent }, null)
		{
			Definition = def;
			Data = data;
			DefIndex = defIndex;
			// Runs after Definition and Data are set, since the factory reads them from this.
			Members = createChildren(this).ToLazyItemCollection();
			// Null unless both definition and data supply a header.
			Header = this.Definition.Header != null && this.Data.Header != null
				? new TablixCellScope(this.Definition.Header, this.Data.Header, evalContext, this)
				: null;
		}

		public override string Name
		{
			get
			{
				// Collection nodes and ungrouped members use the base name; others use their
				// group's name.
				return Definition.Group == null || IsCollection
					? base.Name
					: Definition.Group.Name;
			}
		}

		public int DefIndex
		{
			get { return defIndex; }
			private set { defIndex = value; }
		}

		public TablixMember Definition
		{
			get { return def; }
			private set { def = value; }
		}

		public DataTree<object>.TablixMember Data
		{
			get { return data; }
			private set { data = value; }
		}

		public int Index
		{
			get { return Data.Id; }
		}

		public bool IsCollection
		{
			get { return Data.IsCollection; }
		}

		public IDataScopeInternal Header
		{
			get { return header; }
			private set { header = value; }
		}

		public IItemCollection<TablixMemberScope> Members
		{
			get { return members; }
			private set { members = value; }
		}
	}
}
