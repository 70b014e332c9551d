/*
 * Builds a lazily enumerated tree over report layout objects by wrapping report items, containers
 * and the parts of tables, matrices, tablixes, banded lists and fixed pages in IRenderTreeItem
 * nodes. Children() is the entry point for walking it: nodes deriving from NodeWithChildren supply
 * their own GetChildren, and any other node is dispatched on the type of its wrapped Item to a
 * per-layout helper. The helpers return deferred LINQ sequences, so fresh node objects are created
 * each time a sequence is enumerated. Within a layout, children come out as header parts, then
 * groups or details, then footer parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class RenderTreeExtensions
	{
		/// <summary>
		/// Leaf wrapper with no GetChildren of its own, so Children() finds its children by
		/// matching on the type of the wrapped report item.
		/// </summary>
		private sealed class ReportItemNode : IRenderTreeItem
		{
			private readonly IReportItem _item;
			public ReportItemNode(IReportItem item)
			{
				_item = item;
			}

			public object Item
			{
				get { return _item; }
			}
		}

		/// <summary>
		/// Wrapper whose children are the container's report items sorted by their Top position, so
		/// Children() uses GetChildren here instead of the type dispatch.
		/// </summary>
		private sealed class ReportItemContainerNode : NodeWithChildren, IRenderTreeItem
		{
			private readonly IReportItemContainer _container;
			public ReportItemContainerNode(IReportItemContainer item)
			{
				_container = item;
			}

			public object Item
			{
				get { return _container; }
			}

			public IEnumerable<IRenderTreeItem> GetChildren()
			{
				return _container.GatherChildren();
			}
		}



		/// <summary>
		/// Expands a table into row and group nodes so that its cells' report items are reached
		/// through rows rather than through the table item itself.
		/// </summary>
		private static class TableChildren
		{
			public class RowImpl : NodeWithChildren, IRenderTreeItem
			{
				private readonly ITableRow _row;
				public RowImpl(ITableRow row)
				{
					_row = row;
				}

				public object Item
				{
					get { return _row; }
				}

				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					// A cell can hold several report items, and these are flattened in cell order;
					// for example, a row with cells [A] and [B, C] yields A, B, C.
					return _row.Cells.SelectMany(cell => cell.ReportItems, (cell, it) => it.ToRenderTreeItem());
				}

			}

			public class GroupImpl : NodeWithChildren, IRenderTreeItem
			{
				private readonly ITableGroup _group;

				public GroupImpl(ITableGroup tableGroup)
				{
					_group = tableGroup;
				}

				public object Item
				{
					get { return _group; }
				}

				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					// Subgroups take precedence over details, so a group that has subgroups never
					// yields its own detail rows; those are reached through the innermost groups.
					var children = _group.SubGroups != null && _group.SubGroups.Count > 0
						? _group.SubGroups.Select(g => new GroupImpl(g))
						: GatherChildren(_group.Details);

					return GatherChildren(_group.Header)
						.Concat(children)
						.Concat(GatherChildren(_group.Footer));
				}
			}



			public static IEnumerable<IRenderTreeItem> GatherChildren(ITable table)
			{
				// Same shape as a group at table level; for example, a table with one header row,
				// two groups and one footer row yields row, group, group, row.
				var children = table.TableGroups != null && table.TableGroups.Count > 0
					? table.TableGroups.Select(g => new GroupImpl(g))
					: GatherChildren(table.Details);

				return GatherChildren(table.Header)
					.Concat(children)
					.Concat(GatherChildren(table.Footer));
			}

			private static IEnumerable<IRenderTreeItem> GatherChildren(IEnumerable<ITableRow> rows)
			{
				// A null row collection yields nothing instead of throwing, so a table without a
				// header or footer still enumerates.
				return rows?.Select(row=>new RowImpl(row)) ?? Enumerable.Empty<IRenderTreeItem>();
			}

			private static IEnumerable<IRenderTreeItem> GatherChildren(IEnumerable<ITableDetail> details)
			{
				// As with the row overload, a null details collection yields no rows.
				return (details ?? Enumerable.Empty<ITableDetail>()).SelectMany(d => d.Rows, (d, row) => new RowImpl(row));
			}
		}

		private static class MatrixChildren
		{
			public sealed class MatrixColumnMember : NodeWithChildren, IRenderTreeItem
			{
				private readonly IMatrix _matrix;
				private readonly IMatrixMember _member;

				public MatrixColumnMember(IMatrix matrix, IMatrixMember member)
				{
					_matrix = matrix;
					_member = member;
				}

				public object Item
				{
					get { return _member; }
				}

				/// <summary>
				/// A column member yields its own report item first and then its nested column
				/// members; cells are reached only through leaf row members.
				/// </summary>
				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					IEnumerable<IRenderTreeItem> children = System.Linq.Enumerable.Empty<IRenderTreeItem>();
					if (_member.Children != null && _member.Children.Count > 0)
						children = _member.Children.Select(m => new MatrixColumnMember(_matrix, m));
					// Doesn't visit child cells
					return _member.ReportItem == null
						? children
						: new[] { _member.ReportItem.ToRenderTreeItem() }.Concat(children);
				}
			}

			public sealed class MatrixRowMember : NodeWithChildren, IRenderTreeItem
			{
				private readonly IMatrix _matrix;
				private readonly IMatrixMember _member;

				public MatrixRowMember(IMatrix matrix, IMatrixMember member)
				{
					_matrix = matrix;
					_member = member;
				}

				public object Item
				{
					get { return _member; }
				}

				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					// A row member with nested members recurses into them; only a leaf row member
					// yields the cells of its cell row.
					IEnumerable<IRenderTreeItem> children = null;
					if (_member.Children != null && _member.Children.Count > 0)
					{
						children = _member.Children.Select(m => new MatrixRowMember(_matrix, m));
					}
					else
					{
						// One container node is built per column, using MemberCellIndex as the row
						// index; with ColumnCount 3 the cells visited are [index,0], [index,1] and
						// [index,2].
						var cellCount = _matrix.CellCollection.ColumnCount;
						children = Enumerable.Range(0, cellCount)
									.Select(i=> ((IReportItemContainer)_matrix.CellCollection[_member.MemberCellIndex, i]).ToRenderTreeItem());
					}

					return _member.ReportItem == null
						? children
						: new[] { _member.ReportItem.ToRenderTreeItem() }.Concat(children);
				}
			}

			/// <summary>
			/// The corner comes first when present, then every top-level column member, then every
			/// top-level row member.
			/// </summary>
			public static IEnumerable<IRenderTreeItem> GatherChildren(IMatrix matrix)
			{
				var columns = matrix.ColumnMemberCollection.Select(column => new MatrixColumnMember(matrix, column));

				var rows = matrix.RowMemberCollection.Select(row => new MatrixRowMember(matrix, row));

				var children = columns.Concat<IRenderTreeItem>(rows);

				return matrix.Corner == null
					? children
					: new[] { matrix.Corner.ToRenderTreeItem() }.Concat(children);
			}
		}

		private static class BandedListChildren
		{
			internal class GroupImpl : NodeWithChildren, IRenderTreeItem
			{
				private readonly IBandedListGroup _listGroup;

				public GroupImpl(IBandedListGroup listGroup)
				{
					_listGroup = listGroup;
				}

				public object Item
				{
					get { return _listGroup; }
				}

				/// <summary>
				/// Unlike table groups, the group header and footer are each wrapped as a single
				/// container node through GatherChildrenImpl rather than expanded into rows.
				/// </summary>
				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					IEnumerable<IRenderTreeItem> children;

					if (_listGroup.SubGroups != null && _listGroup.SubGroups.Count > 0)
					{
						children = _listGroup.SubGroups.Select(g => new GroupImpl(g));
					}
					else
					{
						children = GatherChildren(_listGroup.Details);
					}

					return RenderTreeExtensions.GatherChildrenImpl(_listGroup.GroupHeader)
						.Concat(children)
						.Concat(RenderTreeExtensions.GatherChildrenImpl(_listGroup.GroupFooter));
				}
			}

			/// <summary>
			/// When the list has groups, its Details are skipped, just as with table groups.
			/// </summary>
			public  static IEnumerable<IRenderTreeItem> GatherChildren(IBandedList list)
			{
				IEnumerable<IRenderTreeItem> children;

				if (list.Groups != null && list.Groups.Count > 0)
				{
					children = list.Groups.Select(g => new GroupImpl(g));
				}
				else
				{
					children = GatherChildren(list.Details);
				}

				return RenderTreeExtensions.GatherChildrenImpl(list.Header)
					.Concat(children)
					.Concat(RenderTreeExtensions.GatherChildrenImpl(list.Footer));
			}

			/// <summary>
			/// Each band becomes a container node, so its report items come out sorted by Top when
			/// it is walked.
			/// </summary>
			private static IEnumerable<IRenderTreeItem> GatherChildren(IEnumerable<IBand> details)
			{
				return details?.Select(d => new ReportItemContainerNode(d)) ?? Enumerable.Empty<IRenderTreeItem>();
			}
		}

		private static class FixedPageChildren
		{
			/// <summary>
			/// One node per content; its children are the report items of all of that content's
			/// pages, flattened in page order.
			/// </summary>
			internal class FixedPageContentImpl : NodeWithChildren, IRenderTreeItem
			{
				private readonly IFixedPageContent _content;

				public FixedPageContentImpl(IFixedPageContent content)
				{
					_content = content;
				}

				public object Item
				{
					get { return _content; }
				}

				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					return _content.Pages.SelectMany(page => page.ReportItems, (page, it) => it.ToRenderTreeItem());
				}
			}

			public static IEnumerable<IRenderTreeItem> GatherChildren(IFixedPage fixedPage)
			{
				return  fixedPage.Contents.Select(g => new FixedPageContentImpl(g));
			}
		}

		private static class TablixChildren
		{
			public class Member : NodeWithChildren, IRenderTreeItem
			{
				private readonly ITablixMember _member;

				public Member(ITablixMember member)
				{
					_member = member;
				}

				public object Item
				{
					get { return _member; }
				}

				/// <summary>
				/// Nested child members come first, then the report item of this member's header
				/// cell when the member has a header.
				/// </summary>
				public IEnumerable<IRenderTreeItem> GetChildren()
				{
					IEnumerable<IRenderTreeItem> res = _member.Children.Select<ITablixMember, IRenderTreeItem>(RenderTreeExtensions.ToRenderTreeItem);
					if (_member.TablixHeader != null)
					{
						res = res.Concat(new[] { _member.TablixHeader.CellContents.ReportItem.ToRenderTreeItem() });
					}

					return res;
				}
			}
			/// <summary>
			/// Corner cell contents come before body cell contents, and null contents are dropped
			/// before each is mapped to its report item. After them come the top-level column and
			/// row hierarchy members, whose nested members are reached through Member.GetChildren.
			/// </summary>
			public static IEnumerable<IRenderTreeItem> GatherChildren(ITablix tablix)
			{
				IEnumerable<ICellContents> cornerChildren;
				if (tablix.Corner == null)
					cornerChildren = Enumerable.Empty<ICellContents>();
				else
				{
					cornerChildren = tablix.Corner.RowCollection.SelectMany(x => x.CellCollection).Select(x => x.CellContents);
				}
				IEnumerable<ICellContents> bodyChildren = tablix.Body.RowCollection.SelectMany(x => x.Cells).Select(x => x.CellContents);

				var columns = tablix.ColumnHierarchy.MemberCollection.Select(x => new Member(x));
				var rows = tablix.RowHierarchy.MemberCollection.Select(x => new Member(x));

				return cornerChildren
					.Concat(bodyChildren)
					.Where(x => x != null)
					.Select(x => x.ReportItem.ToRenderTreeItem())
					.Concat(columns)
					.Concat(rows);
			}
		}

		/// <summary>
		/// A null item throws, and a CustomReportItemAdapter is replaced by its original report
		/// item so that Children() dispatches on the real item type rather than on the adapter.
		/// </summary>
		public static IRenderTreeItem ToRenderTreeItem(this IReportItem item)
		{
			while (item == null)
				throw new ArgumentNullException(nameof(item));

			if (item is CustomReportItemAdapter adapter)
				item = adapter.OriginalReportItem;

			return new ReportItemNode(item);
		}

		public static IRenderTreeItem ToRenderTreeItem(this IReportItemContainer container)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			return new ReportItemContainerNode(container);
		}

		public static IRenderTreeItem ToRenderTreeItem(this IDocumentMapItem item)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));

			// An item that implements none of the listed interfaces yields null rather than
			// throwing.
			return item.Match<IDocumentMapItem, IRenderTreeItem>()
				.When<ITableGroup>(t => new TableChildren.GroupImpl(t))
				.When<ITablixMember>(t => new TablixChildren.Member(t))
				.When<IListContent>(t => new ReportItemContainerNode(t))
				.When<IReportItem>(t => new ReportItemNode(t))
				.When<ITableRow>(t => new TableChildren.RowImpl(t))
				.Otherwise(b => null)
				.Result;
		}

		/// <summary>
		/// Both member and matrix are required because a row leaf reads the matrix cell collection;
		/// isColumn chooses which of the two member behaviours applies.
		/// </summary>
		public static IRenderTreeItem ToRenderTreeItem(this IMatrixMember member, IMatrix matrix, bool isColumn)
		{
			if (member == null)
				throw new ArgumentNullException(nameof(member));

			if (matrix == null)
				throw new ArgumentNullException(nameof(matrix));

			return isColumn
				? (IRenderTreeItem)new MatrixChildren.MatrixColumnMember(matrix, member)
				: new MatrixChildren.MatrixRowMember(matrix, member);
		}

		public static IEnumerable<IRenderTreeItem> Children(this IRenderTreeItem item)
		{
			// A null node has no children, which lets callers walk the tree without checking each
			// node first.
			if (item == null)
				return Enumerable.Empty<IRenderTreeItem>();

			if (item is NodeWithChildren renderableObject)
				return renderableObject.GetChildren();

			var reportItem = item.Item;

			// Text and image items are treated as leaves before the type match is reached.
			if (reportItem is ITextItem || reportItem is IImage)
				return Enumerable.Empty<IRenderTreeItem>();

			return reportItem.Match<object, IEnumerable<IRenderTreeItem>>()
				.When<ITocList>(t => Enumerable.Empty<IRenderTreeItem>() )
				.When<IList>(l=>l.Contents.Select(x=> new ReportItemContainerNode(x) ))
				.When<ITable>(TableChildren.GatherChildren)
				.When<IMatrix>(MatrixChildren.GatherChildren)
				.When<ITablix>(TablixChildren.GatherChildren)
				.When<IBandedList>(BandedListChildren.GatherChildren)
				.When<IFixedPage>(FixedPageChildren.GatherChildren)
				.When<ISubreport>(s =>
				{
					// A subreport that failed to process, or has no loaded report, contributes
					// nothing; otherwise its body's top-level items become children.
					if (s.ProcessedWithError)
						return Enumerable.Empty<IRenderTreeItem>();
					return s.Report == null
						? Enumerable.Empty<IRenderTreeItem>()
						: s.Report.Body.ReportItems.Select(it => it.ToRenderTreeItem());
				})
				.When<IReportItemContainer>(c => c.GatherChildren())
				.Otherwise(c=>Enumerable.Empty<IRenderTreeItem>())
				.Result;
		}

		private static IEnumerable<IRenderTreeItem> GatherChildren(this IReportItemContainer container)
		{
			// A null container or a null item collection yields no children; ordering by Top in
			// twips lists items in vertical layout order whatever their collection order.
			if (container == null || container.ReportItems == null)
				return Enumerable.Empty<IRenderTreeItem>();
			return container.ReportItems
				.OrderBy(it => it.Top.ToTwips())
				.Select(it=>it.ToRenderTreeItem());
		}
		/// <summary>
		/// Unlike GatherChildren, this wraps the container itself as one node, so a header or
		/// footer band appears as a single child whose own items appear one level deeper.
		/// </summary>
		private static IEnumerable<IRenderTreeItem> GatherChildrenImpl(this IReportItemContainer container)
		{
			if (container == null)
				return Enumerable.Empty<IRenderTreeItem>();
			return new[] { new ReportItemContainerNode(container) };
		}
	}
}
