/*
 * Builds a lazily walked tree of IRenderTreeItem nodes over report items, containers, document-map
 * entries and matrix members. Children() lets a node that is an IRenderTreeContainer list its own
 * children. For other nodes it switches on the wrapped item's runtime type and hands off to a
 * helper for tables, matrices, tablixes, banded lists, fixed pages or subreports. Each helper
 * wraps rows, groups, members, bands or cells in private container classes whose GetChildren call
 * back into ToRenderTreeItem, so only one level exists at a time. All results are deferred LINQ
 * sequences, so every enumeration creates fresh wrapper objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering
{
	internal static class Traversal
	{
		/// <summary>
		/// A CustomReportItemAdapter is unwrapped first, so the node holds the original item and
		/// Children() later switches on the original item's type rather than the adapter's.
		/// </summary>
		public static IRenderTreeItem ToRenderTreeItem(this IReportItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			if (item is CustomReportItemAdapter adapter)
				item = adapter.OriginalReportItem;

			return new TreeItemImpl(item);
		}

		public static IRenderTreeItem ToRenderTreeItem(this IReportItemContainer container)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			return new ContainerImpl(container);
		}

		/// <summary>
		/// Case order decides the wrapper when an item matches several interfaces: an object that
		/// is both IListContent and IReportItem becomes a ContainerImpl, because the IListContent
		/// case comes first. Unlike the other overloads, an unmatched item yields null rather than
		/// an exception.
		/// </summary>
		public static IRenderTreeItem ToRenderTreeItem(this IDocumentMapItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			switch (item)
			{
				case ITableGroup group:
					return new TableImpl.GroupImpl(group);
				case ITablixMember member:
					return new TablixExtension.Member(member);
				case IListContent content:
					return new ContainerImpl(content);
				case IReportItem reportItem:
					return new TreeItemImpl(reportItem);
				case ITableRow row:
					return new TableImpl.RowImpl(row);
				default:
					return null;
			}
		}

		/// <summary>
		/// Column and row members differ in their children: column members list only sub-members,
		/// while a row member with no sub-members expands into that row's matrix cells.
		/// </summary>
		public static IRenderTreeItem ToRenderTreeItem(this IMatrixMember member, IMatrix matrix, bool isColumn)
		{
			if (member == null)
				throw new ArgumentNullException(nameof(member));
			if (matrix == null)
				throw new ArgumentNullException(nameof(matrix));
			if (isColumn)
				return new MatrixImpl.MatrixColumnMember(matrix, member);

			return new MatrixImpl.MatrixRowMember(matrix, member);
		}

		/// <summary>
		/// A null node yields an empty sequence. Container nodes answer for themselves before the
		/// switch runs, so the switch only sees leaf wrappers such as TreeItemImpl. Text, image and
		/// TOC items end the walk explicitly. The general IReportItemContainer case comes last, so
		/// more specific layouts such as lists and tables take precedence over it.
		/// </summary>
		public static IEnumerable<IRenderTreeItem> Children(this IRenderTreeItem item)
		{
			if (item == null)
				return Enumerable.Empty<IRenderTreeItem>();
			if (item is IRenderTreeContainer provider)
				return provider.GetChildren();

			switch (item.Item)
			{
				case null:
					return Enumerable.Empty<IRenderTreeItem>();
				case ITextItem _:
					return Enumerable.Empty<IRenderTreeItem>();
				case IImage _:
					return Enumerable.Empty<IRenderTreeItem>();
				case ITocList _:
					return Enumerable.Empty<IRenderTreeItem>();
				case IList list:
					return list.Contents.Select(x => new ContainerImpl(x));
				case ITable table:
					return TableImpl.GatherChildren(table);
				case IMatrix matrix:
					return MatrixImpl.GatherChildren(matrix);
				case ITablix tablix:
					return TablixExtension.GatherChildren(tablix);
				case IBandedList bandedList:
					return BandedListImpl.GatherChildren(bandedList);
				case IFixedPage fpl:
					return FplImpl.GatherChildren(fpl);
				case ISubreport subreport:
					// Subreport children appear only when processing succeeded and a report
					// exists. The body items of every section are flattened in section order.
					return !subreport.ProcessedWithError && subreport.Report != null
						? ((ReportBase)subreport.Report).ReportSections.SelectMany(s => s.Body.ReportItems.Select(ToRenderTreeItem))
						: Enumerable.Empty<IRenderTreeItem>();
				case IReportItemContainer container:
					return GetContainerChildren(container);
			}

			return Enumerable.Empty<IRenderTreeItem>();
		}

		/// <summary>
		/// Sorting by Top converts each position to twips so items compare by vertical position,
		/// giving top-to-bottom order. For example, items at 2in and 1in come out as the 1in item
		/// first. OrderBy is stable, so items with equal Top keep their original order.
		/// </summary>
		private static IEnumerable<IRenderTreeItem> GetContainerChildren(IReportItemContainer container)
		{
			return container?.ReportItems == null
				? Enumerable.Empty<IRenderTreeItem>()
				: container.ReportItems
					.OrderBy(it => it.Top.ToTwips())
					.Select(it => it.ToRenderTreeItem());
		}

		/// <summary>
		/// Turns an optional band such as a header or footer into a sequence of zero or one
		/// container node, so a missing band simply drops out of a Concat chain.
		/// </summary>
		private static IEnumerable<IRenderTreeItem> ToContainer(IReportItemContainer container)
		{
			return container == null
				? Enumerable.Empty<IRenderTreeItem>()
				: new IRenderTreeItem[] { new ContainerImpl(container) };
		}

		/// <summary>
		/// Leaf wrapper: it does not implement IRenderTreeContainer, so Children() resolves its
		/// children from the wrapped item's type.
		/// </summary>
		private sealed class TreeItemImpl : IRenderTreeItem
		{
			private readonly IReportItem _item;

			public TreeItemImpl(IReportItem item)
			{
				_item = item;
			}

			public object Item => _item;
		}

		/// <summary>
		/// Container wrapper whose children come from GetContainerChildren, which orders them by
		/// Top.
		/// </summary>
		private sealed class ContainerImpl : IRenderTreeContainer
		{
			private readonly IReportItemContainer _item;

			public ContainerImpl(IReportItemContainer item)
			{
				_item = item;
			}

			public object Item => _item;

			public IEnumerable<IRenderTreeItem> GetChildren()
			{
				return GetContainerChildren(_item);
			}
		}

		private static class TableImpl
		{
			/// <summary>
			/// When the table has any groups, its details are skipped at this level; they are
			/// reached through the innermost groups instead. The order is always header rows, then
			/// groups or detail rows, then footer rows.
			/// </summary>
			public static IEnumerable<IRenderTreeItem> GatherChildren(ITable table)
			{
				var detailsChildren = table.TableGroups != null && table.TableGroups.Count > 0
					? table.TableGroups.Select(g => new GroupImpl(g))
					: Details(table.Details);

				return Rows(table.Header)
					.Concat(detailsChildren)
					.Concat(Rows(table.Footer));
			}

			private static IEnumerable<IRenderTreeItem> Rows(IEnumerable<ITableRow> rows)
			{
				return rows == null ? Enumerable.Empty<IRenderTreeItem>() : rows.Select(row => (IRenderTreeItem)new RowImpl(row));
			}

			private static IEnumerable<IRenderTreeItem> Details(IEnumerable<ITableDetail> details)
			{
				// Flattens every detail's rows into one sequence of row nodes, keeping detail
				// order and then row order.
				return (details ?? Enumerable.Empty<ITableDetail>())
					.SelectMany(d => d.Rows, (d, row) => new RowImpl(row))
					.Select(r => (IRenderTreeItem)r);
			}

			public class RowImpl : IRenderTreeContainer
			{
				private readonly ITableRow _row;

				public RowImpl(ITableRow row)
				{
					_row = row;
				}

				public object Item => _row;

				/// <summary>
				/// Returns each cell's items in cell order and then item order, without sorting by
				/// Top as ContainerImpl does.
				/// </summary>
				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					return _row.Cells.SelectMany(cell => cell.ReportItems, (cell, it) => it.ToRenderTreeItem());
				}
			}

			public class GroupImpl : IRenderTreeContainer
			{
				private readonly ITableGroup _group;

				public GroupImpl(ITableGroup tableGroup)
				{
					_group = tableGroup;
				}

				public object Item => _group;

				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					// Groups nest recursively: a group with subgroups lists only those, and only a
					// group with no subgroups lists its detail rows, between its own header and
					// footer rows.
					var detailsChildren = _group.SubGroups != null && _group.SubGroups.Count > 0
						? _group.SubGroups.Select(g => new GroupImpl(g))
						: Details(_group.Details);

					return Rows(_group.Header)
						.Concat(detailsChildren)
						.Concat(Rows(_group.Footer));
				}
			}
		}

		private static class MatrixImpl
		{
			/// <summary>
			/// Children are ordered as the corner item when present, then every column member, then
			/// every row member.
			/// </summary>
			public static IEnumerable<IRenderTreeItem> GatherChildren(IMatrix matrix)
			{
				var columns = matrix.ColumnMemberCollection.Select(column => new MatrixColumnMember(matrix, column)).Cast<IRenderTreeItem>();
				var rows = matrix.RowMemberCollection.Select(row => new MatrixRowMember(matrix, row));
				var children = columns.Concat(rows);
				if (matrix.Corner != null)
					return new[] { matrix.Corner.ToRenderTreeItem() }.Concat(children);
				return children;
			}

			public sealed class MatrixColumnMember : IRenderTreeContainer
			{
				private readonly IMatrix _matrix;
				private readonly IMatrixMember _member;

				public MatrixColumnMember(IMatrix matrix, IMatrixMember member)
				{
					_matrix = matrix;
					_member = member;
				}

				public object Item => _member;

				/// <summary>
				/// A column member yields its own report item first, if it has one, followed by its
				/// sub-members; column members never expand to cells.
				/// </summary>
				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					var contents = Enumerable.Empty<IRenderTreeItem>();

					if (_member.Children != null && _member.Children.Count > 0)
						contents = _member.Children.Select(m => new MatrixColumnMember(_matrix, m));

					if (_member.ReportItem != null)
						return new[] { _member.ReportItem.ToRenderTreeItem() }.Concat(contents);

					return contents;
				}
			}

			public sealed class MatrixRowMember : IRenderTreeContainer
			{
				private readonly IMatrix _matrix;
				private readonly IMatrixMember _member;

				public MatrixRowMember(IMatrix matrix, IMatrixMember member)
				{
					_matrix = matrix;
					_member = member;
				}

				public object Item => _member;

				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					IEnumerable<IRenderTreeItem> contents;
					if (_member.Children != null && _member.Children.Count > 0)
					{
						contents = _member.Children.Select(m => (IRenderTreeItem)new MatrixRowMember(_matrix, m));
					}
					else
					{
						// A leaf row member produces one node per matrix column at its
						// MemberCellIndex row. For example, ColumnCount 3 and MemberCellIndex 2
						// give cells [2,0], [2,1] and [2,2]. The cast selects the container
						// overload, so each cell's items are sorted by Top.
						contents = Enumerable.Range(0, _matrix.CellCollection.ColumnCount).Select(i =>
							((IReportItemContainer)_matrix.CellCollection[_member.MemberCellIndex, i]).ToRenderTreeItem());
					}

					if (_member.ReportItem != null)
						return new[] { _member.ReportItem.ToRenderTreeItem() }.Concat(contents);

					return contents;
				}
			}
		}

		private static class BandedListImpl
		{
			/// <summary>
			/// Mirrors the table logic with bands: header band, then groups or detail bands, then
			/// footer band. A missing header or footer is skipped.
			/// </summary>
			public static IEnumerable<IRenderTreeItem> GatherChildren(IBandedList list)
			{
				var details = list.Groups != null && list.Groups.Count > 0
					? list.Groups.Select(g => new GroupImpl(g))
					: Details(list.Details);

				return ToContainer(list.Header)
					.Concat(details)
					.Concat(ToContainer(list.Footer));
			}

			private static IEnumerable<IRenderTreeItem> Details(IEnumerable<IBand> details)
			{
				return details == null ? Enumerable.Empty<IRenderTreeItem>() : details.Select(d => (IRenderTreeItem)new ContainerImpl(d));
			}

			private sealed class GroupImpl : IRenderTreeContainer
			{
				private readonly IBandedListGroup _group;

				public GroupImpl(IBandedListGroup listGroup)
				{
					_group = listGroup;
				}

				public object Item => _group;

				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					// A group with subgroups lists only those; a group with none lists its detail
					// bands. Both are framed by the group header and footer when present.
					var details = _group.SubGroups != null && _group.SubGroups.Count > 0
						? _group.SubGroups.Select(g => new GroupImpl(g))
						: Details(_group.Details);

					return ToContainer(_group.GroupHeader)
						.Concat(details)
						.Concat(ToContainer(_group.GroupFooter));
				}
			}
		}

		private static class FplImpl
		{
			/// <summary>
			/// Each fixed-page content becomes one group node, and that node's children are all
			/// report items from all of its pages in page order.
			/// </summary>
			public static IEnumerable<IRenderTreeItem> GatherChildren(IFixedPage fixedPage)
			{
				return fixedPage.Contents.Select(g => new GroupImpl(g));
			}

			private class GroupImpl : IRenderTreeContainer
			{
				private readonly IFixedPageContent _content;

				public GroupImpl(IFixedPageContent content)
				{
					_content = content;
				}

				public object Item => _content;

				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					return _content.Pages.SelectMany(
						page => page.ReportItems,
						(page, it) => it.ToRenderTreeItem());
				}
			}
		}

		private static class TablixExtension
		{
			public static IEnumerable<IRenderTreeItem> GatherChildren(ITablix tablix)
			{
				// Item nodes come first: corner cells, then body cells, row by row, with cells
				// lacking contents dropped. Column hierarchy members follow, then row hierarchy
				// members.
				var cornerCells = tablix.Corner == null
					? Enumerable.Empty<ICellContents>()
					: tablix.Corner.RowCollection.SelectMany(x => x.CellCollection).Select(x => x.CellContents);

				var bodyCells = tablix.Body.RowCollection.SelectMany(x => x.Cells).Select(x => x.CellContents);
				var columns = tablix.ColumnHierarchy.MemberCollection.Select(x => new Member(x));
				var rows = tablix.RowHierarchy.MemberCollection.Select(x => new Member(x));
				var items = cornerCells.Concat(bodyCells).Where(x => x != null).Select(x => x.ReportItem.ToRenderTreeItem());

				return items.Concat(columns).Concat(rows);
			}

			public class Member : IRenderTreeContainer
			{
				private readonly ITablixMember _member;

				public Member(ITablixMember member)
				{
					_member = member;
				}

				public object Item => _member;

				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					// The header's report item is appended after the member's children, which is
					// the opposite of matrix members, where the member's own item comes first.
					var contents = _member.Children.Select(ToRenderTreeItem);
					if (_member.TablixHeader != null)
						return contents.Concat(new[]
						{
							_member.TablixHeader.CellContents.ReportItem.ToRenderTreeItem()
						});

					return contents;
				}
			}
		}
	}
}
