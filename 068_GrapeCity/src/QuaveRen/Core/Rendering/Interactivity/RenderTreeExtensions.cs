/*
 * Builds a lazily evaluated tree over rendered report components so callers can walk tables,
 * matrices, tablixes, banded lists, fixed pages, subreports and plain containers the same way. The
 * ToRenderTreeItem overloads wrap a component in a tree item, and Children returns that item's
 * children. Items derived from RenderTreeItemBase supply their own children through GetChildren;
 * other items are classified by testing the runtime type of Item. Every child sequence is a
 * deferred LINQ query, so each enumeration reads the source again and creates new wrapper objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cmp = GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	/// <summary>
	/// Provides a base for building a tree to traverse the renderer components.
	/// Abstracts some details of accessing IReportItem and its variants.
	/// </summary>
	internal static class RenderTreeExtensions
	{
		public static IRenderTreeItem ToRenderTreeItem( this Cmp.IReportItem item )
		{
			while ( item is null )
				throw new ArgumentNullException( nameof( item ) );
			// Unwrapping means Item exposes the underlying report item, so the type tests in
			// Children match its real component type rather than the wrapper.
			if ( item is ItemWrapper wrapper )
				item = wrapper.OriginalReportItem;
			return new ReportItemTreeItem( item );
		}

		public static IRenderTreeItem ToRenderTreeItem( this Cmp.IReportItemContainer container )
		{
			if ( container is null )
				throw new ArgumentNullException( nameof( container ) );
			return new ReportItemContainerTreeItem( container );
		}

		public static IRenderTreeItem ToRenderTreeItem( this Cmp.IDocumentMapItem item )
		{
			while ( item is null )
				throw new ArgumentNullException( nameof( item ) );
			// The first matching case wins. An object that is both IListContent and IReportItem
			// becomes a container item. Types not listed here yield null rather than an exception.
			switch ( item )
			{
				case Cmp.Table.ITableGroup g:
					return new TableChildren.GroupImpl( g );
				case Cmp.Tablix.ITablixMember m:
					return new TablixChildren.Member( m );
				case Cmp.IListContent lc:
					return new ReportItemContainerTreeItem( lc );
				case Cmp.IReportItem ri:
					return new ReportItemTreeItem( ri );
				case Cmp.Table.ITableRow row:
					return new TableChildren.RowImpl( row );
			}

			return null;
		}

		public static IRenderTreeItem ToRenderTreeItem( this Cmp.Matrix.IMatrixMember member, Cmp.Matrix.IMatrix matrix, bool isColumn )
		{
			while ( member is null )
				throw new ArgumentNullException( nameof( member ) );
			if ( matrix is null )
				throw new ArgumentNullException( nameof( matrix ) );
			// Column and row members differ in their children: row leaves expand into matrix
			// cells, while column members stop at their own child members.
			return isColumn ? new MatrixChildren.MatrixColumnMember( matrix, member ) : new MatrixChildren.MatrixRowMember( matrix, member );
		}

		public static IEnumerable<IRenderTreeItem> Children( this IRenderTreeItem item )
		{
			while ( item is null)
				return System.Linq.Enumerable.Empty<IRenderTreeItem>();

			// Container, table-row, group, member and fixed-page wrappers all derive from
			// RenderTreeItemBase and take this path. Only ReportItemTreeItem, or an outside
			// implementation, falls through to the type tests below.
			if ( item is RenderTreeItemBase runtimeItem )
				return runtimeItem.GetChildren();

			var source = item.Item;
			// The order of these tests matters. The specific layouts must be checked before the
			// general IReportItemContainer fallback at the end, or a data region that also exposes
			// ReportItems would be walked only as a flat container.
			if ( source is Cmp.ITextItem || source is Cmp.IImage )
				return System.Linq.Enumerable.Empty<IRenderTreeItem>();
			if ( source is Cmp.ITocList )
				return System.Linq.Enumerable.Empty<IRenderTreeItem>();
			if ( source is Cmp.IList list )
				return list.Contents.Select( x => (IRenderTreeItem)new ReportItemContainerTreeItem( x ) );
			if ( source is Cmp.Table.ITable table )
				return TableChildren.GatherChildren( table );

			if ( source is Cmp.Matrix.IMatrix matrix )
				return MatrixChildren.GatherChildren( matrix );

			if ( source is Cmp.Tablix.ITablix tablix )
				return TablixChildren.GatherChildren( tablix );

			if ( source is Cmp.IBandedList bandedList )
				return BandedListChildren.GatherChildren( bandedList );

			if ( source is Cmp.IFixedPage page )
				return FixedPageChildren.GatherChildren( page );

			Cmp.ISubreport sub = source as Cmp.ISubreport;
			if ( sub is not null )
			{
				// A subreport that failed processing, or has no report, contributes no children.
				// Otherwise its body items come back in collection order, without the Top sorting
				// used for containers.
				if ( !sub.ProcessedWithError && sub.Report is not null )
					return sub.Report.Body.ReportItems.Select( it => it.ToRenderTreeItem() );
				return Enumerable.Empty<IRenderTreeItem>();
			}

			if ( source is Cmp.IReportItemContainer container )
				return GatherChildren( container );

			return Enumerable.Empty<IRenderTreeItem>();
		}

		private static IEnumerable<IRenderTreeItem> GatherChildren( Cmp.IReportItemContainer container )
		{
			// The items are sorted by Top in twips, so children come back top to bottom. OrderBy
			// is stable, so items with equal Top keep their collection order. A null container or
			// null ReportItems gives an empty sequence.
			if ( container?.ReportItems != null )
				return container.ReportItems.OrderBy( it => it.Top.ToTwips() ).Select( it => it.ToRenderTreeItem() );
			return System.Linq.Enumerable.Empty<IRenderTreeItem>();
		}

		private static IEnumerable<IRenderTreeItem> Yield( Cmp.IReportItemContainer container )
		{
			// Wraps a single container, such as a header or footer band, as a one-element
			// sequence, so it can be concatenated with the other parts and a missing part simply
			// drops out.
			if ( container is not null )
				return new IRenderTreeItem[] { new ReportItemContainerTreeItem( container ) };
			return Enumerable.Empty<IRenderTreeItem>();
		}

		/// <summary>
		/// A canonical implementation of IRenderTreeItem, used in nearly all cases as-is.
		/// </summary>
		private sealed class ReportItemTreeItem : IRenderTreeItem
		{
			private readonly Cmp.IReportItem _item;

			public ReportItemTreeItem( Cmp.IReportItem item )
			{
				_item = item;
			}

			public object Item { get { return _item; } }
		}

		/// <summary>
		/// Its children are the container's report items, sorted by position through
		/// GatherChildren.
		/// </summary>
		private sealed class ReportItemContainerTreeItem : RenderTreeItemBase, IRenderTreeItem
		{
			private readonly Cmp.IReportItemContainer _item;

			public ReportItemContainerTreeItem( Cmp.IReportItemContainer item )
			{
				_item = item;
			}

			public object Item { get { return _item; } }

			public override IEnumerable<IRenderTreeItem> GetChildren()
			{
				return GatherChildren( _item );
			}
		}

		static class TableChildren
		{
			public static IEnumerable<IRenderTreeItem> GatherChildren( Cmp.Table.ITable table )
			{
				// The table's children are header rows, then either the top-level groups or the
				// detail rows, then footer rows. Inside this class the unqualified Yield resolves
				// to the row and detail overloads below, not to the outer container overload.
				return Yield( table.Header )
					.Concat( TableDetail() )
					.Concat( Yield( table.Footer ) );

				IEnumerable<IRenderTreeItem> TableDetail()
				{
					// Groups replace details only when at least one group exists. An empty or null
					// group list falls back to the table details.
					return table.TableGroups is not null && table.TableGroups.Count > 0
						? table.TableGroups.Select( g => new GroupImpl( g ) )
						: Yield( table.Details );
				}
			}

			private static IEnumerable<IRenderTreeItem> Yield( IEnumerable<Cmp.Table.ITableRow> rows )
			{
				if ( rows is not null )
					return rows.Select( row => new RowImpl( row ) );
				return Enumerable.Empty<IRenderTreeItem>();
			}

			private static IEnumerable<IRenderTreeItem> Yield( IEnumerable<Cmp.Table.ITableDetail> details )
			{
				// Flattens every detail's rows into one sequence, keeping the detail order first
				// and then the row order within each detail.
				return details
					.SelectMany( d => d.Rows, ( d, row ) => (IRenderTreeItem)new RowImpl( row ) );
			}

			public class RowImpl : RenderTreeItemBase, IRenderTreeItem
			{
				private readonly Cmp.Table.ITableRow _row;

				public RowImpl( Cmp.Table.ITableRow row )
				{
					_row = row;
				}

				public object Item { get { return _row; } }

				public override IEnumerable<IRenderTreeItem> GetChildren()
				{
					// A row's children are the report items of all its cells, flattened left to
					// right in cell order.
					return _row.Cells
						.SelectMany( cell => cell.ReportItems, ( cell, it ) => it.ToRenderTreeItem() );
				}
			}

			public class GroupImpl : RenderTreeItemBase, IRenderTreeItem
			{
				private readonly Cmp.Table.ITableGroup _group;

				public GroupImpl( Cmp.Table.ITableGroup tableGroup )
				{
					_group = tableGroup;
				}

				public object Item { get { return _group; } }

				public override IEnumerable<IRenderTreeItem> GetChildren()
				{
					// Mirrors the table layout recursively: group header rows, then subgroups if
					// there are any (otherwise the group's detail rows), then group footer rows.
					return Yield( _group.Header )
						.Concat( TableGroup() )
						.Concat( Yield( _group.Footer ) );

					IEnumerable<IRenderTreeItem> TableGroup()
					{
						return _group.SubGroups is not null && _group.SubGroups.Count > 0
							? _group.SubGroups.Select( g => new GroupImpl( g ) )
							: Yield( _group.Details );
					}
				}
			}
		}

		static class MatrixChildren
		{
			public static IEnumerable<IRenderTreeItem> GatherChildren( Cmp.Matrix.IMatrix matrix )
			{
				// The children come in this order: the corner (when present), then every column
				// member, then every row member.
				var columnChildren = matrix.ColumnMemberCollection.Select( column => (IRenderTreeItem)new MatrixColumnMember( matrix, column ) );
				var rowChildren = matrix.RowMemberCollection.Select( row => (IRenderTreeItem)new MatrixRowMember( matrix, row ) );
				var matrixChildren = columnChildren.Concat( rowChildren );

				if ( matrix.Corner is not null )
					return new IRenderTreeItem[] { matrix.Corner.ToRenderTreeItem() }.Concat( matrixChildren );

				return matrixChildren;
			}

			public sealed class MatrixColumnMember : RenderTreeItemBase, IRenderTreeItem
			{
				private readonly Cmp.Matrix.IMatrix _matrix;
				private readonly Cmp.Matrix.IMatrixMember _member;
				public MatrixColumnMember( Cmp.Matrix.IMatrix matrix, Cmp.Matrix.IMatrixMember member )
				{
					_matrix = matrix;
					_member = member;
				}

				public object Item { get { return _member; } }

				public override IEnumerable<IRenderTreeItem> GetChildren()
				{
					// A column member yields its own report item first, followed by its child
					// column members. It never yields cells.
					var childrenOrEmpty = Enumerable.Empty<IRenderTreeItem>();

					if ( _member.Children is object && _member.Children.Count > 0 )
					{
						childrenOrEmpty = _member.Children.Select( m => (IRenderTreeItem)new MatrixColumnMember( _matrix, m ) );
					}

					if ( _member.ReportItem is not null )
						return new IRenderTreeItem[] { _member.ReportItem.ToRenderTreeItem() }.Concat( childrenOrEmpty );
					return childrenOrEmpty;
				}
			}

			public sealed class MatrixRowMember : RenderTreeItemBase, IRenderTreeItem
			{
				private readonly Cmp.Matrix.IMatrix _matrix;
				private readonly Cmp.Matrix.IMatrixMember _member;
				public MatrixRowMember( Cmp.Matrix.IMatrix matrix, Cmp.Matrix.IMatrixMember member )
				{
					_matrix = matrix;
					_member = member;
				}

				public object Item { get { return _member; } }

				public override IEnumerable<IRenderTreeItem> GetChildren()
				{
					IEnumerable<IRenderTreeItem> childrenOrCell;

					// Only a leaf row member, one with no child members, expands into cells. It
					// reads one matrix row across all columns. For example, with ColumnCount 3 and
					// MemberCellIndex 2 it yields cells [2,0], [2,1] and [2,2].
					if ( _member.Children is not null && _member.Children.Count > 0 )
						childrenOrCell = _member.Children.Select( m => (IRenderTreeItem)new MatrixRowMember( _matrix, m ) );
					else
						childrenOrCell = Enumerable.Range( 0, _matrix.CellCollection.ColumnCount )
							.Select( i => _matrix.CellCollection[_member.MemberCellIndex, i].ToRenderTreeItem() );

					// The member's own report item, such as its header text, is placed before its
					// child members or cells.
					if ( _member.ReportItem is not null )
						return new IRenderTreeItem[] { _member.ReportItem.ToRenderTreeItem() }.Concat( childrenOrCell );
					return childrenOrCell;
				}
			}
		}

		static class BandedListChildren
		{
			public static IEnumerable<IRenderTreeItem> GatherChildren( Cmp.IBandedList list )
			{
				// The header and footer are qualified with RenderTreeExtensions because the
				// unqualified Yield inside this class finds only the band overload below.
				return RenderTreeExtensions.Yield( list.Header )
					.Concat( GetDetails() )
					.Concat( RenderTreeExtensions.Yield( list.Footer ) );

				IEnumerable<IRenderTreeItem> GetDetails()
				{
					// Groups replace details only when the list has at least one group.
					if ( list.Groups is not null && list.Groups.Count > 0 )
						return list.Groups.Select( g => (IRenderTreeItem)new BandedListGroupTreeItem( g ) );
					return Yield( list.Details );
				}
			}

			internal class BandedListGroupTreeItem : RenderTreeItemBase, IRenderTreeItem
			{
				public BandedListGroupTreeItem( IBandedListGroup listGroup )
				{
					_listGroup = listGroup;
				}

				private readonly IBandedListGroup _listGroup;

				public object Item { get { return _listGroup; } }

				public override IEnumerable<IRenderTreeItem> GetChildren()
				{
					// Recurses the same way as the list itself: group header, then subgroups (or
					// the group's detail bands when there are none), then group footer.
					return RenderTreeExtensions.Yield( _listGroup.GroupHeader )
						.Concat( GetDetails() )
						.Concat( RenderTreeExtensions.Yield( _listGroup.GroupFooter ) );

					IEnumerable<IRenderTreeItem> GetDetails()
					{
						if ( _listGroup.SubGroups is not null && _listGroup.SubGroups.Count > 0 )
							return _listGroup.SubGroups.Select( g => (IRenderTreeItem)new BandedListGroupTreeItem( g ) );
						return Yield( _listGroup.Details );
					}
				}
			}

			/// <summary>
			/// Each band is exposed as a container item, so its children come back sorted by
			/// position through GatherChildren.
			/// </summary>
			private static IEnumerable<IRenderTreeItem> Yield( IEnumerable<Cmp.IBand> details )
			{
				if ( details is not null )
					return details.Select( d => (IRenderTreeItem)new ReportItemContainerTreeItem( d ) );
				return Enumerable.Empty<IRenderTreeItem>();
			}
		}

		static class FixedPageChildren
		{
			public static IEnumerable<IRenderTreeItem> GatherChildren( Cmp.IFixedPage fixedPage )
			{
				return fixedPage.Contents.Select( g => (IRenderTreeItem)new FixedPageContentTreeItem( g ) );
			}

			internal class FixedPageContentTreeItem : RenderTreeItemBase, IRenderTreeItem
			{
				public FixedPageContentTreeItem( Cmp.IFixedPageContent content )
				{
					_content = content;
				}

				private readonly Cmp.IFixedPageContent _content;

				public object Item { get { return _content; } }

				public override IEnumerable<IRenderTreeItem> GetChildren()
				{
					// Report items from all pages are flattened in page order and then in
					// collection order. Unlike containers, they are not sorted by position.
					return _content.Pages
						.SelectMany( page => page.ReportItems, ( page, it ) => it.ToRenderTreeItem() );
				}
			}
		}

		static class TablixChildren
		{
			public static IEnumerable<IRenderTreeItem> GatherChildren( Cmp.Tablix.ITablix tablix )
			{
				// Corner cells come first and body cells follow, each read row by row. A tablix
				// without a corner contributes only body cells.
				var cornerChildren = tablix.Corner is null
					? Enumerable.Empty<Cmp.Tablix.ICellContents>()
					: tablix.Corner.RowCollection.SelectMany( x => x.CellCollection )
						.Select( x => x.CellContents );

				var bodyChildren = tablix.Body.RowCollection.SelectMany( x => x.Cells )
					.Select( x => x.CellContents );

				var columnChildren = tablix.ColumnHierarchy.MemberCollection.Select( x => (IRenderTreeItem)new Member( x ) );
				var rowChildren = tablix.RowHierarchy.MemberCollection.Select( x => (IRenderTreeItem)new Member( x ) );

				// Empty cell contents are filtered out before their report items are wrapped. The
				// column hierarchy members then follow, and after them the row hierarchy members.
				return cornerChildren.Concat( bodyChildren )
					.Where( x => x is not null )
					.Select( x => x.ReportItem.ToRenderTreeItem() )
					.Concat( columnChildren )
					.Concat( rowChildren );
			}

			public class Member : RenderTreeItemBase, IRenderTreeItem
			{
				private readonly Cmp.Tablix.ITablixMember _member;

				public Member( Cmp.Tablix.ITablixMember member )
				{
					_member = member;
				}

				public object Item { get { return _member; } }

				public override IEnumerable<IRenderTreeItem> GetChildren()
				{
					// The method group is bound to the ToRenderTreeItem overload that matches the
					// element type of Children. The member's header item is appended after the
					// child members, which is the reverse of the matrix members, where the header
					// comes first.
					var children = _member.Children.Select( RenderTreeExtensions.ToRenderTreeItem );
					if ( _member.TablixHeader is not null )
						children = children.Concat( new IRenderTreeItem[] { _member.TablixHeader.CellContents.ReportItem.ToRenderTreeItem() } );
					return children;
				}
			}
		}
	}
}
