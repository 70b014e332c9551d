/*
 * Builds the runtime rendering models of a Tablix (its columns, rows, cells, corner, headers and
 * hierarchies) from the report definition, behind the rendering interfaces. TablixBody2 first
 * checks that the definition's column or row list is as long as the hierarchy's leaf members. It
 * then maps each runtime leaf of the owner to its definition entry through the leaf member's
 * DefIndex. Its collections are built on first access and cached in fields, and every row is given
 * the same cached column entries. Cell, corner and header models ask the rendering context to
 * create their report items bound to a data scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using TablixRow = GrapeCity.QuaveRen.PageReportModel.TablixRow;
using Tablix = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix.Tablix;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;
using RdlDataElementOutput = GrapeCity.QuaveRen.PageReportModel.DataElementOutput;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	#region [RDL definitions of Tablix]
	internal static class TablixMemberExtensions
	{
		/// <summary>
		/// A member with a null child list counts as a leaf, as does one with an empty list; the
		/// leaf counts checked against the definition rely on this.
		/// </summary>
		public static bool IsLeaf(this TablixMember member)
		{
			return member.TablixMembers == null || member.TablixMembers.Count == 0;
		}
	}

	internal sealed class TablixBody2 : ITablixBody
	{
		readonly Tablix Owner;
		/// <summary>
		/// These caches are filled once and never reset, so later changes to the owner's leaf lists
		/// are not seen.
		/// </summary>
		IItemCollection<ITablixColumn> columnCollection;
		IItemCollection<ITablixRow> rowCollection;
		IItemCollection<LeafEntry<TablixColumnModel>> children;

		public TablixBody2(Tablix owner)
		{
			this.Owner = owner;
		}

		public IItemCollection<ITablixColumn> ColumnCollection
		{
			get
			{
				// Built from the cached Children entries, so this collection and every row share
				// the same TablixColumnModel objects.
				return columnCollection ??
					   (columnCollection = Children.Select(column => (ITablixColumn)column.RuntimeObject).ToItemCollection());
			}
		}

		public IItemCollection<ITablixRow> RowCollection
		{
			get
			{
				// The count check in GetTablixRowCollection runs on this first access, but each
				// row node is created only as the lazy collection is enumerated.
				return rowCollection ?? (rowCollection = GetTablixRowCollection().ToLazyItemCollection());
			}
		}

		public bool IgnoreCellPageBreaks => false;

		private IItemCollection<LeafEntry<TablixColumnModel>> Children
		{
			get
			{
				if (children != null)
					return children;

				var structList = this.Owner.Definition.TablixBody.TablixColumns;

				var q = this.Owner.Definition.TablixColumnHierarchy
					.TablixMembers
					.CollectLeafNodes(m => m.IsLeaf(), m => m.TablixMembers, false)
					.ToList();

				// Example: three TablixColumns with only two leaf members in the column hierarchy
				// throws here before any column model is built.
				if (structList.Count != q.Count)
					throw new Exception("Validation: Expected the same number of column definitions and leaf members");

				// A leaf whose DefIndex is 1 gets the width of the second TablixColumn; runtime
				// leaves that share a DefIndex share one definition column.
				this.children = this.Owner.ColumnLeafs.Select(leaf => new LeafEntry<TablixColumnModel>
				{
					RuntimeObject = new TablixColumnModel(structList[leaf.DataMember.DefIndex]),
					Member = leaf.DataMember
				}).ToItemCollection();
				return children;
			}
		}

		private IEnumerable<ITablixRow> GetTablixRowCollection()
		{
			var structList = this.Owner.Definition.TablixBody.TablixRows;

			var q = this.Owner.Definition.TablixRowHierarchy
				.TablixMembers
				.CollectLeafNodes(m => m.IsLeaf(), m => m.TablixMembers, false)
				.ToList();

			if (structList.Count != q.Count)
				throw new Exception("Validation: Expected the same number of row definitions and leaf members");

			// Each row node receives the owner, the row definition picked by DefIndex, its leaf
			// member and the shared column entries.
			return this.Owner.RowLeafs
				.Select(leaf => (ITablixRow)new TablixRowNode(this.Owner, structList[leaf.DataMember.DefIndex],
					leaf.DataMember,
					this.Children));
		}

		/// <summary>
		/// Pairs a built runtime object with the scope member that produced it.
		/// </summary>
		internal struct LeafEntry<T>
		{
			public T RuntimeObject;
			public TablixMemberScope Member;
		}
	}

	internal sealed class TablixCellModel : RenderComponentBase, ITablixCell
	{
		public TablixCellModel(IReportRenderingContext renderingContext, TablixCell cellDef, IDataScopeInternal dataCell)
		{
			if (cellDef == null) throw new System.ArgumentNullException("cellDef");
			if (dataCell == null) throw new System.ArgumentNullException("dataCell");

			// With no CellContents the item stays null, CellContents is never set and is read as
			// null.
			var rdlItem = cellDef.CellContents == null ? null : cellDef.CellContents.ReportItem;

			DataElementName = cellDef.DataElementName;
			DataElementOutput = GetDataElementOutput(cellDef, rdlItem);
			AutoMerge = cellDef.AutoMergeMode;

			if (cellDef.CellContents != null)
			{
				var rdl = renderingContext.CreateReportItem(rdlItem, dataCell);
				CellContents = new CellContent(cellDef.CellContents, rdl);
			}
		}

		public ICellContents CellContents { get; private set; }

		public string DataElementName { get; private set; }

		public DataElementOutput DataElementOutput { get; private set; }

		public MergePolicy AutoMerge { get; private set; }

		private static DataElementOutput GetDataElementOutput(TablixCell cellDef, ReportItem reportItemDef)
		{
			// Auto maps straight to ContentsOnly without looking at the contained item; any other
			// value is converted with the item in view, which may be null.
			if (cellDef.DataElementOutput == RdlDataElementOutput.Auto)
				return DataElementOutput.ContentsOnly;
#pragma warning disable 618
			return RenderTools.ConvertRdlDataElementOutput(cellDef.DataElementOutput, reportItemDef);
#pragma warning restore 618
		}
	}

	internal sealed class TablixColumnModel : ITablixColumn
	{
		internal TablixColumnModel(TablixColumn column)
		{
			if (column == null)
				throw new ArgumentNullException(nameof(column));

			Width = column.Width;
		}

		public Length Width { get; private set; }
	}

	internal sealed class TablixCornerModel : ITablixCorner
	{
		public TablixCornerModel(IReportRenderingContext renderingContext, TablixCorner definition,
			IDataScopeInternal dataScope)
		{
			// Every corner row and cell is bound to the single data scope passed in.
			RowCollection = definition.TablixCornerRows.Select(row => (ITablixCornerRow)new CornerRowModel(row, dataScope, renderingContext))
				.ToItemCollection();
		}

		private sealed class CornerRowModel : ITablixCornerRow
		{
			public CornerRowModel(TablixCornerRow row, IDataScopeInternal dataScope, IReportRenderingContext renderingContext)
			{
				CellCollection = row.TablixCornerCell.Select(cell =>
				{
					// The IfNotNull chain turns missing contents or a missing report item into a
					// null item rather than an exception.
					var ri = cell.CellContents
						.IfNotNull(c => c.ReportItem)
						.IfNotNull<ReportItem, IReportItem>(item => renderingContext.CreateReportItem(item, dataScope));

					return (ITablixCornerCell)new CornerCellModel(cell, ri);
				}).ToItemCollection();
			}

			public IItemCollection<ITablixCornerCell> CellCollection { get; private set; }
		}

		private sealed class CornerCellModel : ITablixCornerCell
		{
			public CornerCellModel(TablixCornerCell cell, IReportItem reportItem)
			{
				// A corner cell with no contents keeps CellContents null.
				CellContents = cell.CellContents.IfNotNull<CellContents, ICellContents>(cc => new CellContent(cc, reportItem));
			}

			public ICellContents CellContents { get; private set; }
		}

		public IItemCollection<ITablixCornerRow> RowCollection { get; private set; }
	}

	internal sealed class TablixHeaderModel : ITablixHeader
	{
		public TablixHeaderModel(IReportRenderingContext renderingContext, TablixHeader headerDef, IDataScopeInternal dataMember, int spanCount)
		{
			if (headerDef == null) throw new System.ArgumentNullException("headerDef");

			var rdlItem = headerDef.CellContents.ReportItem;
			// The header's report item is bound to the member's data scope, not a cell scope.
			var rdl = renderingContext.CreateReportItem(rdlItem, dataMember);

			Size = headerDef.Size;

			CellContents = new CellContent(headerDef.CellContents, rdl);

			// The span comes from the caller, not from the header definition.
			SpanCount = spanCount;
		}

		public ICellContents CellContents { get; private set; }

		public Length Size { get; private set; }

		public int SpanCount { get; private set; }
	}

	internal sealed class TablixHierarchyModel : ITablixHierarchy
	{
		public TablixHierarchyModel(IEnumerable<ITablixMember> members, IList<int> levelSizes)
		{
			// Members are wrapped lazily, while the level sizes are copied into a collection right
			// away.
			MemberCollection = members.ToLazyItemCollection();
			LevelSizes = levelSizes.ToItemCollection();
		}

		public IItemCollection<ITablixMember> MemberCollection { get; private set; }

		public IItemCollection<int> LevelSizes { get; private set; }
	}
	#endregion [RDL definitions]
}
