using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using Tablix = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Tablix;
using IDataScopeInternal = GrapeCity.QuaveRen.Rendering.IDataScopeInternal;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Data scope of a table or matrix region. Row and column member trees are built lazily from
	/// the definition and the data tree, and body cells are addressed through leaf member
	/// positions.
	/// </summary>
	internal sealed class TablixDataScope : DataScopeBase, DataRegionScope, IDataScopeInternal
	{
		public TablixDataScope(Tablix def, DataTree<object>.Tablix data, IEvaluationContext evaluationContext, IDataScope parent)
			: base(def.Content, data.Scope, evaluationContext, new IDataScope[] { parent }, null)
		{
			Definition = def;
			Data = data;
			RowMembers = CreateTablixDataMembers(Definition.RowMembers, Data.RowMembers, GetLeafMemberIndexProvider(Definition.RowMembers)).ToLazyItemCollection();
			ColumnMembers = CreateTablixDataMembers(Definition.ColumnMembers, Data.ColumnMembers, GetLeafMemberIndexProvider(Definition.ColumnMembers)).ToLazyItemCollection();
			// The corner cell is evaluated in the region's own data scope, with this region as its
			// only parent.
			Corner = new TablixCellScope(Definition.Content, data.Scope, evaluationContext, this);
		}

		public Tablix Definition { get; private set; }
		public DataTree<object>.Tablix Data { get; private set; }

		public IItemCollection<TablixMemberScope> RowMembers { get; private set; }

		public IItemCollection<TablixMemberScope> ColumnMembers { get; private set; }

		public IDataScopeInternal Corner { get; private set; }

		/// <summary>
		/// Gets the name of the tablix.
		/// </summary>
		public string Name
		{
			get
			{
				return Definition.Name;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the dataset bound to the tablix has no rows.
		/// </summary>
		public bool NoRows
		{
			get
			{
				// The region counts as having data if any member header, the corner, or any body
				// cell holds a value. Only a fully empty region reports no rows.
				if (DataCollectionHasRows(RowMembers) ||
					DataCollectionHasRows(ColumnMembers) ||
					Corner.Scope.Values.Any(val => val != null) ||
					Data.Body.Any(row => row.Cells.Any(cell => cell.Values.Any(value => value != null))))
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// Only the first member at each level is inspected, descending through its first child
		/// first, then its header values, then nested regions in its header.
		/// </summary>
		private bool DataCollectionHasRows(IItemCollection<TablixMemberScope> tablixDataMembers)
		{
			if (tablixDataMembers.Count == 0)
			{
				return false;
			}

			var p = tablixDataMembers.First();
			if (p.Members.Any() && DataCollectionHasRows(p.Members))
			{
				return true;
			}

			// Any header value counts here, null included, unlike the body checks that skip nulls.
			if (p.Header.Scope.Values.Any())
			{
				return true;
			}

			return p.Data.Header.Regions.OfType<DataTree<object>.Tablix>()
				.Any(r => r.Body.Any(row => row.Cells.Any(cell => cell.Values.Any(value => value != null))));
		}

		/// <summary>
		/// The definition cell is picked by the leaf positions of both members, while the data cell
		/// is picked by their data ids, so both members must be leaves of their trees.
		/// </summary>
		public IDataScopeInternal GetCell(TablixMemberScope rowMember, TablixMemberScope columnMember)
		{
			var defContent = this.Definition.Body[rowMember.DefIndex].Cells[columnMember.DefIndex];
			var dataScope = this.Data.Body[rowMember.Data.Id].Cells[columnMember.Data.Id];
			return new TablixCellScope(defContent, dataScope, rowMember.EvaluationContext, rowMember, columnMember);
		}

		/// <summary>
		/// Creates data members from the tablix definition and data member member lists.
		/// </summary>
		/// <param name="defs">The tablix definition members.</param>
		/// <param name="members">The tablix data members.</param>
		/// <param name="idx">The leaf definition member to leaf data index map.</param>
		/// <returns>The collection of created data members.</returns>
		private IEnumerable<TablixMemberScope> CreateTablixDataMembers(
			IEnumerable<TablixMember> defs,
			IEnumerable<DataTree<object>.TablixMember> members,
			LeafIndexSelector idx)
		{
			// Definition and data members are paired by position, and each child subtree is built
			// only when its Members collection is first read.
			return defs.ZipEx(members, (t, m) => new TablixMemberScope(t, m, idx(t), this, EvaluationContext,
				p => CreateTablixDataMembers(p, idx)));
		}

		/// <summary>
		/// Creates the tablix member subtree for the specified parent member using the specified leaf member index.
		/// </summary>
		/// <param name="parent">The parent tablix member.</param>
		/// <param name="leafIdx">The map of the leaf definition member to data member index for each leaf member.</param>
		/// <returns>The enumerable of tablix members.</returns>
		private IEnumerable<TablixMemberScope> CreateTablixDataMembers(TablixMemberScope parent, LeafIndexSelector leafIdx)
		{
			var memberDef = parent.Definition;
			// A collection member repeats one definition per group instance. Every child therefore
			// reuses the parent's definition and leaf position.
			if (parent.IsCollection)
			{
				return parent.Data.Members.Select(m => new TablixMemberScope(memberDef, m, parent.DefIndex, parent, EvaluationContext,
					
					p => CreateTablixDataMembers(p, leafIdx)
				));
			}
			return memberDef.Members.ZipEx(parent.Data.Members, (t, m) => new TablixMemberScope(t, m, leafIdx(t), parent, EvaluationContext,
				p => CreateTablixDataMembers(p, leafIdx)));
		}

		/// <summary>
		/// Returns the map of tablix leaf member index for the specified collection of members.
		/// </summary>
		/// <param name="members">The members for which to create the map.</param>
		/// <returns>The map.</returns>
		private static LeafIndexSelector GetLeafMemberIndexProvider(TablixMember[] members)
		{
			// Leaves are numbered in traversal order. For example, with two row members where the
			// first has two leaf children, the leaves get positions 0, 1 and 2.
			var map = members.CollectLeafNodes(member => member.IsLeaf(), member => member.Members, false)
				.Select((member, i) => new {member, i})
				.ToDictionary(x => x.member, x => x.i, new ObjectRefComparer<TablixMember>());
			// Non-leaf members map to -1, so they must never be used to address a body cell.
			return member => member.IsLeaf() ? map[member] : -1;
		}

		private delegate int LeafIndexSelector(TablixMember member);
	}
}
