/*
 * Wraps layout areas in tree items and walks them depth-first, calling a visitor before and after
 * each item's children. A factory picks the item kind for each area. A grid cell yields its single
 * content, a grid yields the content of each non-null cell in row-major order, and any other area
 * yields its non-null children. Child items are created only as the children are enumerated.
 * Hidden items, zero-size page regions, items not aimed at export and items the visitor skips are
 * pruned together with their whole subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Traversal
{
	internal class LayoutTreeTraversal
	{
		private readonly ILayoutTreeVisitor _visitor;

		public ILayoutTreeVisitor Visitor { get { return _visitor; } }

		public LayoutTreeTraversal(ILayoutTreeVisitor visitor)
		{
			_visitor = visitor;
		}

		internal class LayoutTreeItem : ILayoutTreeItem
		{
			protected readonly ILayoutArea _area;

			public LayoutTreeItem(ILayoutArea area)
			{
				_area = area;
			}

			public ILayoutArea Area
			{
				get { return _area; }
			}

			public IEnumerable<ILayoutTreeItem> Items
			{
				get { return GetChildren(); }
			}

			public void Accept(ILayoutTreeVisitor visitor)
			{
				// Returning here makes neither visit call, so the visitor never reaches any
				// descendant of this item.
				if (_area == null || (_area.ReportItem != null && _area.ReportItem.Hidden) ||
					((_area.ReportItem is IPageRegion) && (_area.Width == 0.0 || _area.Height == 0.0)) || visitor.SkipVisiting(this))
					return;

				// An item whose TargetDevice flags lack Export is dropped with its subtree, even
				// when it is visible.
				if (_area.ReportItem != null && !_area.ReportItem.TargetDevice.HasFlag(PageReportModel.TargetDeviceKind.Export))
					return;

				// The visitor sees this item before any child and again only after every child has
				// been fully visited.
				visitor.VisitBeforeChildren(this);
				foreach (var item in Items)
					item.Accept(visitor);
				visitor.VisitAfterChildren(this);
			}

			protected virtual IEnumerable<ILayoutTreeItem> GetChildren()
			{
				if (_area.Children == null || _area.Children.Count == 0)
				{
					return Enumerable.Empty<ILayoutTreeItem>();
				}

				// The Select is lazy, so each enumeration of Items builds fresh tree items through
				// the factory.
				return _area.Children.Where(a => a != null).Select(a => a.ToLayoutTreeItem());
			}
		}

		internal sealed class GridCellTreeItem : LayoutTreeItem
		{
			public GridCellTreeItem(ILayoutArea area) : base(area) { }

			protected override IEnumerable<ILayoutTreeItem> GetChildren()
			{
				// The cast holds because the factory creates this item only for areas that
				// implement IGridCell.
				var gridCell = (IGridCell)_area;
				if (gridCell.Content == null)
				{
					return Enumerable.Empty<ILayoutTreeItem>();
				}

				var children = new List<ILayoutTreeItem>() { gridCell.Content.ToLayoutTreeItem() };

				return children;
			}
		}

		internal sealed class GridTreeItem : LayoutTreeItem
		{
			public GridTreeItem(ILayoutArea area) : base(area) { }

			protected override IEnumerable<ILayoutTreeItem> GetChildren()
			{
				var grid = (IGrid)_area;

				// Pairs are produced row by row; for 2 rows and 2 columns the order is (0,0),
				// (0,1), (1,0), (1,1).
				var cells = Enumerable.Range(0, grid.Rows).
					SelectMany(row => Enumerable.Range(0, grid.Columns),
							(row, column) =>
							{
								return new { row, column };
							}).
					Select(a =>
					{
						return new
						{
							a,
							tmpCell = grid.GetCellAt(a.row, a.column)
						};
					}).
					Where(a => a.tmpCell != null).
					Select(a =>
					{
						// A cell that is itself a layout area is visited directly; otherwise its
						// Content is used, and a null Content drops the cell.
						return new
						{
							a,
							cell = a.tmpCell is ILayoutArea ? (a.tmpCell as ILayoutArea) : a.tmpCell.Content
						};
					}).
					Where(a => a.cell != null).
					Select(a => a.cell.ToLayoutTreeItem());

				return cells;
			}
		}

		internal sealed class LayoutTreeItemsFactory : ILayoutTreeItemsFactory
		{
			private LayoutTreeItemsFactory()
			{
			}

			public ILayoutTreeItem GetLayoutTreeItem(ILayoutArea area)
			{
				// Callers on nullable paths must check first; Traverse skips null areas for this
				// reason.
				if (area == null)
					throw new ArgumentNullException("area");

				ILayoutTreeItem result;

				// IGridCell is tested before IGrid, so an area implementing both is treated as a
				// cell.
				if (area is IGridCell)
				{
					result = new GridCellTreeItem(area);
				}
				else if (area is IGrid)
				{
					result = new GridTreeItem(area);
				}
				else
				{
					result = new LayoutTreeItem(area);
				}
				return result;
			}

			/// <summary>
			/// The private constructor leaves this field as the only instance.
			/// </summary>
			public static readonly ILayoutTreeItemsFactory Instance = new LayoutTreeItemsFactory();
		}
	}
}
