/*
 * Lays out content in side-by-side columns for paged rendering and adds two helpers: a snapshot of
 * an area's border settings and a test for whether a page section prints on a given page. Cols
 * wraps the content in CreateColumns, a remainder that is invoked with vertical space and pulls
 * successive pieces of content. Each piece is split at the column width by FillColumns. CreateRow
 * then packs those pieces left to right into rows that fit the horizontal space, and BuildRow
 * turns each row into one horizontal CompositeBox. Unplaced content is passed on as a new
 * remainder, so later pages continue where the previous one stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Reads all twelve border values from the area's style once, in the constructor; the setters
	/// are private, so the values stay fixed afterwards.
	/// </summary>
	internal sealed class LayoutBorders : GrapeCity.QuaveRen.Extensibility.Layout.IBorders
	{
		private GrapeCity.QuaveRen.PageReportModel.Length leftBorderWidth;
		private GrapeCity.QuaveRen.PageReportModel.Length topBorderWidth;
		private GrapeCity.QuaveRen.PageReportModel.Length rightBorderWidth;
		private GrapeCity.QuaveRen.PageReportModel.Length bottomBorderWidth;
		private string leftBorderStyle;
		private string topBorderStyle;
		private string rightBorderStyle;
		private string bottomBorderStyle;
		private string leftBorderColor;
		private string topBorderColor;
		private string rightBorderColor;
		private string bottomBorderColor;
		public LayoutBorders( GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area )
		{
			GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = GrapeCity.QuaveRen.Rendering.Components.LayoutAreaExtensionsPublic.GetStyle( area );
			LeftBorderWidth = StyleExtensions.GetBorderWidth( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Left );
			TopBorderWidth = StyleExtensions.GetBorderWidth( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Top );
			RightBorderWidth = StyleExtensions.GetBorderWidth( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Right );
			BottomBorderWidth = StyleExtensions.GetBorderWidth( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Bottom );
			// The default style is looked up once and passed to each of the four per-side lookups;
			// the default colour below is handled the same way.
			string defaultBorderStyle = StyleExtensions.GetDefaultBorderStyle( style );
			LeftBorderStyle = StyleExtensions.GetBorderStyle( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Left, defaultBorderStyle );
			TopBorderStyle = StyleExtensions.GetBorderStyle( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Top, defaultBorderStyle );
			RightBorderStyle = StyleExtensions.GetBorderStyle( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Right, defaultBorderStyle );
			BottomBorderStyle = StyleExtensions.GetBorderStyle( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Bottom, defaultBorderStyle );
			string defaultBorderColor = style.DefaultBorderColor;
			LeftBorderColor = StyleExtensions.GetBorderColorAsString( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Left, defaultBorderColor );
			TopBorderColor = StyleExtensions.GetBorderColorAsString( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Top, defaultBorderColor );
			RightBorderColor = StyleExtensions.GetBorderColorAsString( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Right, defaultBorderColor );
			BottomBorderColor = StyleExtensions.GetBorderColorAsString( style, GrapeCity.QuaveRen.PageReportModel.BorderType.Bottom, defaultBorderColor );
		}
		public GrapeCity.QuaveRen.PageReportModel.Length LeftBorderWidth
		{
			get
			{
				return leftBorderWidth;
			}
			private set
			{
				leftBorderWidth = value;
			}
		}
		public GrapeCity.QuaveRen.PageReportModel.Length TopBorderWidth
		{
			get
			{
				return topBorderWidth;
			}
			private set
			{
				topBorderWidth = value;
			}
		}
		public GrapeCity.QuaveRen.PageReportModel.Length RightBorderWidth
		{
			get
			{
				return rightBorderWidth;
			}
			private set
			{
				rightBorderWidth = value;
			}
		}
		public GrapeCity.QuaveRen.PageReportModel.Length BottomBorderWidth
		{
			get
			{
				return bottomBorderWidth;
			}
			private set
			{
				bottomBorderWidth = value;
			}
		}
		public string LeftBorderStyle
		{
			get
			{
				return leftBorderStyle;
			}
			private set
			{
				leftBorderStyle = value;
			}
		}
		public string TopBorderStyle
		{
			get
			{
				return topBorderStyle;
			}
			private set
			{
				topBorderStyle = value;
			}
		}
		public string RightBorderStyle
		{
			get
			{
				return rightBorderStyle;
			}
			private set
			{
				rightBorderStyle = value;
			}
		}
		public string BottomBorderStyle
		{
			get
			{
				return bottomBorderStyle;
			}
			private set
			{
				bottomBorderStyle = value;
			}
		}
		public string LeftBorderColor
		{
			get
			{
				return leftBorderColor;
			}
			private set
			{
				leftBorderColor = value;
			}
		}
		public string TopBorderColor
		{
			get
			{
				return topBorderColor;
			}
			private set
			{
				topBorderColor = value;
			}
		}
		public string RightBorderColor
		{
			get
			{
				return rightBorderColor;
			}
			private set
			{
				rightBorderColor = value;
			}
		}
		public string BottomBorderColor
		{
			get
			{
				return bottomBorderColor;
			}
			private set
			{
				bottomBorderColor = value;
			}
		}
	}

}

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ColumnLayout
	{
		/// <summary>
		/// Splits the container width evenly after taking out the gaps between columns; integer
		/// division truncates. Example: 3 columns, spacing 10, width 320 gives (320 - 20) / 3 =
		/// 100. With width 50 the result is 30 / 3 = 10, which is not greater than the spacing, so
		/// it throws.
		/// </summary>
		public static int CalculateColumnSize( int columnCount, int columnSpacing, int containerWidth )
		{
			if ( columnSpacing < 0 )
				throw new ArgumentException( "columnSpacing" );
			if ( columnCount < 2 )
				throw new ArgumentException( "columnCount" );
			int columnWidth = ( containerWidth - ( columnCount - 1 ) * columnSpacing ) / columnCount;
			if ( columnWidth <= columnSpacing )
				throw GrapeCity.QuaveRen.Rendering.Layout.LayoutException.InvalidColumnSpacing( columnWidth );
			return columnWidth;
		}
		public static PageRemainder<PageRemainder<LayoutItem>> Cols( PageRemainder<PageRemainder<LayoutItem>> content, int columnCount, int columnSpacing, int columnWidth, object item )
		{
			if ( content == null )
				throw new ArgumentNullException( "content" );
			// The four settings are bundled once here and shared by every remainder created for
			// this layout.
			return CreateColumns( content, new ColumnOptions( columnSpacing, columnCount, columnWidth, item ) );
		}
		/// <summary>
		/// Given vertical space, this pulls pieces from the outer content until options.Count
		/// columns exist or a piece leaves inner content over. The row height is the largest size
		/// among the pieces it sees. Zero or negative space fails at once.
		/// </summary>
		private static PageRemainder<PageRemainder<LayoutItem>> CreateColumns( PageRemainder<PageRemainder<LayoutItem>> content, ColumnOptions options )
		{
			return new PageRemainder<PageRemainder<LayoutItem>>( space =>
			{
				if ( space <= 0 )
					return ResultFactory.Fail<PageRemainder<LayoutItem>>();
				int height = 0;
				List<LayoutResult2<LayoutItem>> columns = new List<LayoutResult2<LayoutItem>>();
				PageRemainder<LayoutItem> rest = null;
				PageRemainder<PageRemainder<LayoutItem>> remaining = content;
				while ( remaining != null && columns.Count < options.Count )
				{
					// Each successful result's Body is the inner content, which FillColumns splits
					// horizontally; its Tail is the rest of the outer content.
					LayoutResult2<PageRemainder<LayoutItem>> column = remaining.Invoke( space );
					if ( column.IsFailed )
						break;
					height = Math.Max( column.Size, height );
					// A page break before any column exists defers the whole row to the next page.
					// A later break fills the rest of the row with empty boxes of the row's height.
					if ( column.IsPageBreak )
					{
						if ( columns.Count == 0 )
							return ResultFactory.PageBreak<PageRemainder<LayoutItem>>( CreateColumns( column.Tail, options ) );
						while ( columns.Count < options.Count )
							columns.Add( CreateEmptyColumn( options, height ) );
						// Whatever follows the break becomes the next remainder, so content
						// resumes after the padded row.
						remaining = column.Tail;
						break;
					}
					// FillColumns appends to the shared list; a non-null result means the list
					// filled up or an inner invoke failed, so no more outer pieces are taken for
					// this row.
					rest = FillColumns<LayoutItem>( columns, column.Body, options );
					remaining = column.Tail;
					if ( rest != null )
						break;
				}
				// This is reached when the very first invoke fails, leaving nothing to place.
				if ( columns.Count == 0 )
					return ResultFactory.Fail<PageRemainder<LayoutItem>>();
				PageRemainder<LayoutItem> row = CreateRow( columns, rest, options, height );
				// Leftover outer content continues with the same options, and null marks that all
				// of it was consumed; SplitOrComplete is given this value as its third argument.
				PageRemainder<PageRemainder<LayoutItem>> next = remaining == null ? null : CreateColumns( remaining, options );
				return ResultFactory.SplitOrComplete<PageRemainder<LayoutItem>>( height, row, next );
			} );
		}
		/// <summary>
		/// Its size equals the column width, so BuildRow adds no remainder box after it.
		/// </summary>
		private static LayoutResult2<LayoutItem> CreateEmptyColumn( ColumnOptions options, int height )
		{
			return ResultFactory.Complete<EmptyBox>( options.Width, EmptyBox.New( options.Width, height ) );
		}
		/// <summary>
		/// Invokes the content with the column width and follows each Tail. It stops on failure,
		/// when the collection reaches Count, or when the content runs out, and returns the
		/// unconsumed remainder (null when all is used). The passed collection is changed in place.
		/// </summary>
		private static PageRemainder<T> FillColumns<T>( ICollection<LayoutResult2<T>> cols, PageRemainder<T> content, ColumnOptions options )
		{
			while ( content != null && cols.Count < options.Count )
			{
				LayoutResult2<T> column = content.Invoke( options.Width );
				if ( column.IsFailed )
					break;
				cols.Add( column );
				content = column.Tail;
			}
			return content;
		}
		/// <summary>
		/// Each column advances the running width by exactly Width + Spacing, whatever its own
		/// size, because the gap makes up the difference. Example: Width 100, Spacing 10, space 250
		/// puts columns at 0, 110 and 220; a third column of size 100 ends at 320 &gt; 250 and goes
		/// to overflow.
		/// </summary>
		private static PageRemainder<LayoutItem> CreateRow( IEnumerable<LayoutResult2<LayoutItem>> head, PageRemainder<LayoutItem> content, ColumnOptions options, int height )
		{
			return new PageRemainder<LayoutItem>( space =>
			{
				int width = 0;
				List<LayoutResult2<LayoutItem>> fitting = new List<LayoutResult2<LayoutItem>>();
				List<LayoutResult2<LayoutItem>> overflow = new List<LayoutResult2<LayoutItem>>();
				foreach ( LayoutResult2<LayoutItem> column in head )
				{
					int occupied = width + column.Size;
					List<LayoutResult2<LayoutItem>> target = overflow;
					if ( occupied <= space )
						target = fitting;
					target.Add( column );
					int gap = options.Spacing + ( options.Width - column.Size );
					width += column.Size + gap;
				}
				// If not even the first column fits, the row cannot be placed in this space.
				if ( fitting.Count == 0 )
					return ResultFactory.Fail<LayoutItem>();
				// Once all content is used, the row is padded with empty columns up to Count, but
				// only those that still fit. One empty result is reused for every slot.
				if ( content == null && fitting.Count < options.Count )
				{
					LayoutResult2<LayoutItem> empty = CreateEmptyColumn( options, height );
					int missing = options.Count - fitting.Count;
					while ( missing-- > 0 )
					{
						if ( width + empty.Size <= space )
							fitting.Add( empty );
						int gap = options.Spacing + ( options.Width - empty.Size );
						width += empty.Size + gap;
					}
				}
				LayoutItem row = BuildRow( fitting, options, height );
				// The row is complete only when nothing overflowed and no content remains.
				if ( content == null && overflow.Count == 0 )
					return ResultFactory.Complete<LayoutItem>( row.Width, row );
				// Overflow columns are topped up from the remaining content and laid out as a
				// following row of the same height.
				PageRemainder<LayoutItem> rest = FillColumns<LayoutItem>( overflow, content, options );
				return ResultFactory.Split<LayoutItem>( row.Width, row, CreateRow( overflow, rest, options, height ) );
			} );
		}
		/// <summary>
		/// Builds, for each column, the sequence body, a filler box up to the column width when the
		/// body is narrower, and a spacer unless it is the last column. Null slots are then
		/// dropped. Example: width 100, spacing 10, sizes 80 and 100 give body, 20 filler, 10
		/// spacer, body, for a total width of 210.
		/// </summary>
		private static LayoutItem BuildRow( ICollection<LayoutResult2<LayoutItem>> columns, ColumnOptions options, int height )
		{
			IEnumerable<LayoutItem> remainders = columns.Select<LayoutResult2<LayoutItem>, LayoutItem>( col =>
			{
				int remainderWidth = options.Width - col.Size;
				if ( remainderWidth <= 0 )
					return null;
				LayoutItem remainder = EmptyBox.New( remainderWidth, height );
				return remainder;
			} );
			// Stays null, so every spacer is created with a null item.
			object spacerItem = null;
			IEnumerable<LayoutItem> spacers = columns.Select<LayoutResult2<LayoutItem>, LayoutItem>( ( col, i ) =>
			{
				int spacing = i == columns.Count - 1 ? 0 : options.Spacing;
				if ( spacing <= 0 )
					return null;
				LayoutItem spacer = SizedBox.New( spacerItem, spacing, height, GrapeCity.QuaveRen.Layout.Arrangement2.None );
				return spacer;
			} );
			IEnumerable<LayoutItem> bodies = columns.Select( col => col.Body );
			// All three sequences yield one element per column, so each column's body, filler and
			// spacer stay grouped together.
			IEnumerable<LayoutItem[]> pairs = GrapeCity.Enterprise.Data.DataEngine.Extensions.EnumerableExtensions.ZipEx<LayoutItem, LayoutItem, LayoutItem[]>( bodies, remainders, ( a, b ) => new LayoutItem[] { a, b } );
			IEnumerable<LayoutItem[]> triples = GrapeCity.Enterprise.Data.DataEngine.Extensions.EnumerableExtensions.ZipEx<LayoutItem[], LayoutItem, LayoutItem[]>( pairs, spacers, ( a, b ) => a.Concat( new LayoutItem[] { b } ).ToArray() );
			LayoutItem[] items = triples
				.SelectMany<LayoutItem[], LayoutItem>( x => x )
				.Where( x => x != null )
				.ToArray();
			// The box width is the sum of the non-null items, not Count times Width.
			int width = items.Sum( item => item.Width );
			return new CompositeBox( GrapeCity.QuaveRen.Layout.Direction.Horizontal, options.Item, width, height, items );
		}
		/// <summary>
		/// Holds the immutable settings that every remainder in one column layout carries along.
		/// </summary>
		private struct ColumnOptions
		{
			public readonly int Spacing;
			public readonly int Count;
			public readonly int Width;
			public readonly object Item;
			public ColumnOptions( int spacing, int count, int width, object item )
			{
				Spacing = spacing;
				Count = count;
				Width = width;
				Item = item;
			}
		}
	}
}

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class SectionExtensions
	{
		/// <summary>
		/// A null section never prints, and middle pages always print. A page that is only first or
		/// only last uses the matching flag. A single page that is both first and last prints if
		/// either flag is set.
		/// </summary>
		public static bool PrintOnPage( this GrapeCity.QuaveRen.Extensibility.Rendering.Components.IPageSection section, bool isFirstPage, bool isLastPage )
		{
			if ( section == null )
				return false;
			if ( !isFirstPage && !isLastPage )
				return true;
			if ( !isFirstPage )
				return section.PrintOnLastPage;
			if ( !isLastPage )
				return section.PrintOnFirstPage;
			if ( section.PrintOnFirstPage )
				return true;
			return section.PrintOnLastPage;
		}
	}
}
