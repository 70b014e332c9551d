/*
 * Wraps a tablix's layout definition and its computed data tree as evaluation scopes. The
 * constructor builds lazy row and column member trees, whose children come on demand from the
 * CreateMembers factories, plus a corner cell. Each member carries a leaf index into the
 * definition body, from a per-axis map built once by MakeIndexFn. GetCell pairs a row member with
 * a column member to address both bodies.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using DataTree = GrapeCity.Enterprise.Data.DataEngine.DataTree<object>;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Data
{
	internal sealed class TablixData : DataScopeBase, IDataRegionScope, IDataScopeInternal, IExpressionEvaluatorService
	{
		public TablixData(Tablix def, DataTree.Tablix data, IEvaluationContext evaluationContext, IDataScope parent) :
			base(def.Content, data.Scope, evaluationContext, new IDataScope[] { parent }, null)
		{
			Definition = def;
			Data = data;
			RowMembers = CreateMembers(Definition.RowMembers, Data.RowMembers, MakeIndexFn(Definition.RowMembers)).ToLazyItemCollection();
			ColumnMembers = CreateMembers(Definition.ColumnMembers, Data.ColumnMembers, MakeIndexFn(Definition.ColumnMembers)).ToLazyItemCollection();
			Corner = new TablixDataCell(Definition.Content, data.Scope, evaluationContext, new IDataScope[] { this });
		}

		public Tablix Definition { get; private set; }
		public DataTree.Tablix Data { get; private set; }
		public IItemCollection<TablixDataMember> RowMembers { get; private set; }
		public IItemCollection<TablixDataMember> ColumnMembers { get; private set; }
		public IDataScopeInternal Corner { get; private set; }

		public string Name => Definition.Name;
		/// <summary>
		/// True only when member headers (via IsMemberValuesExist), the corner scope and every body
		/// cell hold no non-null value; the first value found ends the check with false.
		/// </summary>
		public bool NoRows
		{
			get
			{
				if (IsMemberValuesExist(RowMembers) || IsMemberValuesExist(ColumnMembers))
					return false;
				if (Corner.Scope.Values.Any(val => val != null))
					return false;
				return !Data.Body.Any(row => row.Cells.Any(cell => cell.Values.Any(value => value != null)));
			}
		}

		/// <summary>
		/// Looks only at the first member: it has values if its children do, else if its header
		/// scope holds a non-null value, else if a tablix nested in its header has a non-null body
		/// cell.
		/// </summary>
		private bool IsMemberValuesExist(IItemCollection<TablixDataMember> tablixDataMembers)
		{
			if (tablixDataMembers.Count == 0)
				return false;
			var rowMember = tablixDataMembers.First();
			if (!rowMember.Members.Any() || !IsMemberValuesExist(rowMember.Members))
			{
				if (!rowMember.Header.Scope.Values.Any(val => val != null))
				{
					if (!rowMember.Data.Header.Regions.OfType<DataTree.Tablix>().Any(r =>
						r.Body.Any(row => row.Cells.Any(cell => cell.Values.Any(value => value != null)))))
						return false;
				}
			}
			return true;
		}

		public IDataScopeInternal GetCell(TablixDataMember rowMember, TablixDataMember columnMember)
		{
			// The definition body is indexed by leaf position (DefIndex) but the data body by the
			// data member's Id, so one member pair addresses both grids.
			var cellDef = Definition.Body[rowMember.DefIndex].Cells[columnMember.DefIndex];
			var cellData = Data.Body[rowMember.Data.Id].Cells[columnMember.Data.Id];
			IDataScope[] parents = { rowMember, columnMember };
			return new TablixDataCell(cellDef, cellData, rowMember.EvaluationContext, parents);
		}

		private IEnumerable<TablixDataMember> CreateMembers(IEnumerable<TablixMember> defs, IEnumerable<DataTree.TablixMember> members, IndexFn idx)
		{
			return defs.ZipEx(members, (t, m) =>
				new TablixDataMember(t, m, idx(t), this, EvaluationContext, p => CreateMembers(p, idx)));
		}

		private IEnumerable<TablixDataMember> CreateMembers(TablixDataMember parent, IndexFn leafIdx)
		{
			TablixMember memberDef = parent.Definition;
			// A collection's data children are repeated instances of the same definition, so each
			// reuses the parent's definition and DefIndex rather than pairing with child
			// definitions.
			if (parent.IsCollection)
			{
				return parent.Data.Members.Select(m =>
					new TablixDataMember(memberDef, m, parent.DefIndex, parent, EvaluationContext, p => CreateMembers(p, leafIdx)));
			}
			return memberDef.Members.ZipEx(parent.Data.Members,
				(t, m) => new TablixDataMember(t, m, leafIdx(t), parent, EvaluationContext, p => CreateMembers(p, leafIdx)));
		}

		private delegate int IndexFn(TablixMember member);

		private static IndexFn MakeIndexFn(TablixMember[] members)
		{
			// For example, if leaves come out as A1, A2, B they map to 0, 1 and 2, and their
			// non-leaf parent A gets -1; a leaf that is not in this axis makes the lookup throw.
			var map = members.CollectLeafNodes(member => member.IsLeaf(), member => member.Members, false)
				.Select((member, i) => new { member, i }).ToDictionary(x => x.member, x => x.i, new ObjectRefComparer<TablixMember>());
			return member => member.IsLeaf() ? map[member] : -1;
		}
	}
}
