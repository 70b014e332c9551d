/*
 * Converts report items into layout items for Word export. EnumerateLayoutItems walks the items
 * lazily, drops the ones that are hidden or not meant for export, and hands each remaining item to
 * a converter chosen by its kind. LayoutGroups merges overlapping canvases, then collects items
 * whose vertical spans overlap, directly or through other items, and builds each multi-item group
 * into a grid. LayoutAsFlow wraps the result in a CanvasGroup; for a fixed page, it lays out each
 * visible page separately. PictureItem holds the delegates that produce a picture, and static
 * images are compared by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	using TargetDeviceKind = GrapeCity.QuaveRen.Extensibility.Rendering.Components.TargetDeviceKind;
	internal static class PageLayout
	{
		public const Length.Unit LayoutUnits = Length.Unit.Inch;

		// used to layout the whole page
		public static CanvasGroup LayoutAsFlow( IEnumerable<IReportItem> reportItems, CancellationToken cancel)
		{
			// Conversion is lazy, so cancellation is only checked as LayoutGroups pulls items
			// through.
			return new CanvasGroup( LayoutGroups( EnumerateLayoutItems( reportItems, cancel ) ), true );
		}

		public static CanvasGroup LayoutAsFlow(IFixedPage fixedPage, CancellationToken cancel)
		{
			// Each visible page of every content is laid out on its own, and the per-page groups
			// are wrapped with the flag set to false.
			return new CanvasGroup( fixedPage.Contents.SelectMany( content => content.Pages.Where( page => !((IToggleReceiver)page).Hidden ) )
								   .Select( page => LayoutAsFlow( page.ReportItems, cancel ) ), false );
		}

		internal static LayoutTable LayoutFixedSize(IEnumerable<IReportItem> reportItems, Length width, Length height, CancellationToken cancel)
		{
			// The CanvasGroup is built only to read its Items with the given width and height
			// applied; those items are then merged and placed into a table of exactly that size.
			var items = new CanvasGroup( EnumerateLayoutItems( reportItems, cancel ), true ) { Width = width, Height = height }.Items;
			return TableBuilder.CreateTable( CanvasMerger.MergeOverlappingCanvases( items ), width, height );
		}

		internal static IEnumerable<LayoutItem2> LayoutGroups(IEnumerable<LayoutItem2> items)
		{
			// Group ids come from the transitive IsLinked relation, so GroupBy yields one list per
			// connected set. A single item passes through unchanged; two or more become a grid.
			var groupedItems = GetGroupedItems( CanvasMerger.MergeOverlappingCanvases( items ), IsLinked );

			return groupedItems.GroupBy( i => i.Value )
								.Select( group => group
											.Select( i => i.Key )
											.ToList() )
								.Select( each => each.Count != 1 ? TableBuilder.BuildGrid( each ) : each[0] );
		}

		private static bool IsLinked( LayoutItem2 first, LayoutItem2 second )
		{
			// Linked when either item's top falls inside the other's vertical span. Example: first
			// spans 0 to 2 and second starts at 1, so the two are linked even if they sit side by
			// side.
			return LayoutGeometry.InROpenInterval( second.Top, first.Top, LayoutGeometry.Bottom( first ) )
				|| LayoutGeometry.InROpenInterval( first.Top, second.Top, LayoutGeometry.Bottom( second ) );
		}

		private static Dictionary<LayoutItem2, int> GetGroupedItems( IList<LayoutItem2> items, Func<LayoutItem2, LayoutItem2,bool> isLinked)
		{
			var groupedItems = new Dictionary<LayoutItem2, int>();
			// Ids start at 1 and advance for every dequeued item, even one already grouped, so ids
			// can skip values; GroupBy only needs them to differ.
			var i = 1;
			var itemQueue = new Queue<LayoutItem2>( items );
			while (itemQueue.Count > 0)
			{
				var item = itemQueue.Dequeue();
				FillGroupId( i, items, item, groupedItems, isLinked );
				i++;
			}
			return groupedItems;
		}

		private static void FillGroupId( int groupId, IList<LayoutItem2> items, LayoutItem2 item, Dictionary<LayoutItem2, int> groupedItems, Func<LayoutItem2,LayoutItem2,bool> isLinked)
		{
			if (groupedItems.ContainsKey( item ))
				return;
			// This query is lazy and runs only after the Add below. By then ContainsKey(item) is
			// true, so only isLinked decides which items are visited.
			var linkedItems = items.Where( i => !groupedItems.ContainsKey( item ) && item == i || isLinked( item, i ) );
			groupedItems.Add( item, groupId );
			// Recursion spreads the same id through chains of links: if A overlaps B and B
			// overlaps C but not A, all three share A's id. The early return above stops items
			// from being revisited.
			foreach (var linkedItem in linkedItems)
				FillGroupId( groupId, items, linkedItem, groupedItems, isLinked );
		}

		internal static IEnumerable<LayoutItem2> ToLayoutItems( IEnumerable<IReportItem> reportItems )
		{
			return EnumerateLayoutItems( reportItems, CancellationToken.None );
		}

		internal static IEnumerable<LayoutItem2> EnumerateLayoutItems( IEnumerable<IReportItem> reportItems, CancellationToken cancel)
		{
			foreach (var i in reportItems.WithCancellation( cancel ))
			{
				// isContent comes back true only for lines and non-rectangle shapes.
				var item = ConvertWithoutBackground( i, cancel, out var isContent );
				if( item == null )
					continue;
				// For a data-visualizer style, a separate element is yielded in place of the
				// converted item. The converted item survives only as the FrontItem of a
				// PictureItem; otherwise it is dropped.
				if ( DataVisualizerRenderer.IsDataVisualizer( i.Style ) && !isContent )
				{
					var range = ReportItemConverter.CreateElement( i );
					if (range is PictureItem picture)
						picture.FrontItem = item;
					yield return range;
				}
				else
				{
					yield return item;
				}
			}
		}

		private static LayoutItem2 ConvertWithoutBackground(IReportItem item, CancellationToken cancel, out bool isContent)
		{
			isContent = false;
			// Returning null makes the caller skip the item.
			if( item.Hidden || !LayersUtils.IsVisible( (TargetDeviceKind)item.TargetDevice, TargetDeviceKind.Export ))
				return null;
			// Rectangles are excluded here so that they reach RectangleConverter in the switch.
			if( item is ILine || item is IShape && !(item is IRectangle) )
			{
                isContent = true;
				return new ReportCanvas( item );
			}

			// An item matching several cases takes the first one, so the order of the cases
			// decides which converter runs.
			switch( item)
			{
				case ITable tableItem:
					return TableBuilder2.CreateTable( tableItem, cancel );

				case ITablix tablixItem:
					return TablixPageBuilder.BuildTablixPage( tablixItem, cancel );

				case IMatrix matrixItem:
					return MatrixTableBuilder.CreateTable( matrixItem, cancel );

				case ISubreport subreportItem:
					return SubreportConverter.Convert(subreportItem, cancel );

				case IBandedList itemList:
					return BandedListConverter.Convert(itemList, cancel);

				case ITocList tocItem:
					return TocListConverter.CreateLayout(tocItem);

				case IList itemList:
					return ListTableBuilder.CreateTable( itemList, cancel );

				case IRectangle rectangleItem:
					return RectangleConverter.Convert( rectangleItem, cancel );

				case IFixedPage fixedPage:
					return LayoutAsFlow( fixedPage, cancel );

				case ICustomReportItemAdapter customReportItemAdapter:
					// The adapter is unwrapped recursively, and the inner isContent is discarded,
					// so the caller sees false.
					return ConvertWithoutBackground(customReportItemAdapter.OriginalReportItem, cancel, out _);

				case IChart chart:
					// A chart without rows renders its no-rows text box instead of the chart.
					if (chart.NoRows)
						return new ItemWrapper( chart.NoRowsTextBox );
					return ReportItemConverter.CreateElement( item );

				case Extensibility.Rendering.Components.DV.IChart chart:
					if (chart.NoRows)
						return new ItemWrapper( chart.NoRowsTextBox );
					return ReportItemConverter.CreateElement( item );

				case IContentPlaceHolder placeholder:
					return ContentPlaceHolderConverter.Convert( placeholder, cancel );

				case IImage image:
					return ReportItemConverter.CreateElement( image );

				case IMap map:
					return ReportItemConverter.CreateElement( map );
			}

			// Custom items other than formatted text become elements, remaining containers are
			// converted by ContainerConverter, and everything else is wrapped unchanged.
			if (item is ICustomReportItem customReportItem && !(item is IFormattedText))
				return ReportItemConverter.CreateElement( customReportItem );

			if (item is IReportItemContainer container)
				return ContainerConverter.Convert(container, cancel);

			return new ItemWrapper( item );
		}
	}

	internal class PictureItem : ReportItemBase
	{
		public PictureItem(IReportItem item, Func<PageContext, IReportItem, IRenderersFactory, SizeF, ImageInfo> pictureBytes) : base(item)
		{
			PictureBytesFunc = pictureBytes;
			Action = item.Action;
		}

		public PictureItem(
			IReportItem item,
			Func<PageContext, IReportItem, IRenderersFactory, SizeF, ImageInfo> pictureBytes, 
			ImageSizing? sizing,
			Func<ImageInfo> getImage) 
			: this(item, pictureBytes)
		{
			Sizing = sizing;
			_getImage = getImage;
		}

		readonly Func<PageContext, IReportItem, IRenderersFactory, SizeF, ImageInfo> PictureBytesFunc;
		public LayoutItem2 FrontItem;

		public readonly ImageSizing? Sizing;

		public Stream PictureBytes(PageContext context)
		{
			// The requested size is the item's width and height in twips; a missing image or
			// stream yields null.
			var image = PictureBytesFunc(context, ReportItem, context.RenderersFactory, new SizeF(Width.ToTwips(), Height.ToTwips()));
			if (image == null || image.Stream == null)
				return null;

			return image.Stream;
		}

		private readonly Func<ImageInfo> _getImage;

		public string Bookmark => ReportItem.Bookmark;

		public string VerticalAlignment { get; set; }

		public string HorizontalAlignment { get; set; }

		public ImageInfo GetImage()
		{
			// Null when built with the first constructor, which sets no image getter.
			return _getImage?.Invoke();
		}

		public IAction Action { get; private set; }
		public bool PageBreakAfter { get; set; }
		public bool PageBreakBefore { get; set; }

		public override int GetHashCode()
		{
			// Hash depends only on the report item's name.
			return ReportItem.Name.GetHashCode();
		}

		private bool? _isStatic;
		public bool IsStatic
		{
			get
			{
				// Computed once and cached: static only when the report item is an image that
				// implements IStaticable and reports IsStatic.
				if (_isStatic == null)
				{
					var staticable = ReportItem as IStaticable;
					_isStatic = ReportItem is IImage && staticable != null && staticable.IsStatic;
				}
				return _isStatic.Value;
			}
		}

		public override bool Equals(object obj)
		{
			// Two static pictures whose report items share a name compare equal; every other case
			// falls back to base equality.
			if (IsStatic)
			{
				if (obj is PictureItem item)
					if (item.IsStatic)
						return Equals(ReportItem.Name, item.ReportItem.Name);
			}
			return base.Equals(obj);
		}
	}
}
