/*
 * Classifies and measures report items for layout. The methods decide whether an item reacts to
 * user input, whether it needs its children walked or its own arranging pass, and what size it
 * occupies. They also translate page breaks and end sections into layout break locations. The
 * break helpers read only page regions and groups and give defaults for every other item.
 */
using System.Linq;
using PageUnit = GrapeCity.QuaveRen.PageReportModel.Unit;
using PageReportType = GrapeCity.QuaveRen.PageReportModel;
using ImageSizing = GrapeCity.QuaveRen.PageReportModel.ImageSizing;
using BreakLocation = GrapeCity.QuaveRen.PageReportModel.BreakLocation;
using IGroup = GrapeCity.QuaveRen.Extensibility.Rendering.IGroup;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using System.IO;
using System.Drawing;
using System;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Extensibility;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class ReportItemExtensions
	{
		/// <summary>
		/// Order matters: the action, toggle and sort checks run first, so a barcode with an action
		/// or toggle is still interactive, and only barcodes without them are excluded before the
		/// custom-item and map/chart checks.
		/// </summary>
		public static bool IsInteractive(this IReportItem item)
		{
			if (item == null) 
				return false;
			if (item.Action != null && item.Action.ActionType != ActionType.None)
				return true;
			if (item is IToggleController toggleItem && toggleItem.IsToggle) 
				return true;
			if (item is ISortingController sortController && sortController.CanSort) 
				return true;
			if (item is IBarcodeReportItem) //bookmars etc. should NOT not work for Barcode
				return false;
			if (item is ICustomReportItem) //bookmars etc. should NOT not work for VideoItem
				return true; 
			return (item is IMap || item is Extensibility.Rendering.Components.Chart.IChart || item is Extensibility.Rendering.Components.DV.IChart); //Map is IReportItem and DynamicImage
		}

		public static Size<int> MeasureItem(this IReportItem item, int? width = null, int? height = null, bool forceSize = false)
		{
			// Auto-sized images take their size from the image data plus style padding; with no
			// image stream, measuring falls through to the size-based rules below.
			if (item is IImage image && image.Sizing == ImageSizing.AutoSize)
			{
				using (var stream = image.GetImageData(false)?.Stream)
				{
					if (stream != null)
					{
						System.Drawing.Size size;
						try
						{
							size = ImageHelper.GetDimensions(stream).ToSize();
						}
						catch(NotSupportedException)
						{
							size = System.Drawing.Size.Empty;
						}
						// An empty size, from an unsupported format or from the data, falls back
						// to the item's declared Width and Height converted to twips.
						if (size.IsEmpty)
						{
							size = new System.Drawing.SizeF(item.Width.ToTwips(), item.Height.ToTwips()).ToSize();
						}

						var style = item.Style;
						int hPadding = style == null ? 0 : style.PaddingLeft.ToLayoutUnits() + style.PaddingRight.ToLayoutUnits();
						int vPadding = style == null ? 0 : style.PaddingTop.ToLayoutUnits() + style.PaddingBottom.ToLayoutUnits();
						return new Size<int>(size.Width + hPadding, size.Height + vPadding);
					}
				}
			}
			// With forceSize the supplied width and height win, and a missing one comes from
			// item.Size(). Example: item size (100, 300), width 500 and height null give (500,
			// 300).
			if (forceSize)
			{
				if (!width.HasValue || !height.HasValue)
				{
					var itemSize = item.Size();
					return new Size<int>(width ?? itemSize.Width, height ?? itemSize.Height);
				}
				else
				{
					return new Size<int>(width.Value, height.Value);
				}
			}
			
			// Without forceSize the supplied values only fill dimensions the item reports as zero:
			// item size (0, 300) with width 500 and height 200 gives (500, 300).
			var size1 = item.Size();
			return new Size<int>(			
				size1.Width == 0 ? width ?? size1.Width : size1.Width, 
				size1.Height == 0 ? height ?? size1.Height : size1.Height);
		}
		
		public static bool RequireChildrenEnumeration(this IReportItem reportItem)
		{
			// Text items, images and lines are treated as leaves; every other item, null included,
			// returns true.
			return !(reportItem is ITextItem || reportItem is IImage || reportItem is ILine);
		}

		public static bool RequireArranging(this IReportItem reportItem, LayoutScope context)
		{
			// && binds tighter than ||, so containers qualify only outside FPL, while data
			// regions, banded lists, subreports and shapes always go on to the checks below.
			if (!(reportItem is IDataRegion ||
			   reportItem is IReportItemContainer && !context.IsFpl ||
				reportItem is IBandedList || reportItem is ISubreport ||
				reportItem is IShape))
				return false;
			if (reportItem.HasBorders())
				return true;
			if (reportItem is IShape shape && shape.RoundingRadius != null)
			{
				var radius = shape.RoundingRadius;
				// A shape needs arranging when any corner radius, or the default one, is defined,
				// valid and non-zero.
				return new[] {radius.Default, radius.TopLeft, radius.TopRight, radius.BottomLeft, radius.BottomRight}
					.Any(x => !x.IsUndefined && x.IsValid && !x.IsZero);
			}
			return false;
		}

		public static bool HasBorders(this IReportItem reportItem)
		{
			var style = reportItem.Style;
			if (style == null)
				return false;
			// A side counts as bordered when its style string is non-empty and is not "none" in
			// any letter case.
			return new[] { style.LeftBorderStyle, style.TopBorderStyle, style.RightBorderStyle, style.BottomBorderStyle }
				.Any(border => !string.IsNullOrEmpty(border) && !border.Equals("none", StringComparison.InvariantCultureIgnoreCase));
		}

		public static EndSection GetNewPage(this IReportItem reportItem)
		{
			if (reportItem is IPageRegion region)
				return region.EndSection;
			if (reportItem is IGroup group)
				return group.EndSection;

			// Items that are neither page regions nor groups end their section with a page break.
			return EndSection.PageBreak;
		}

		public static BreakLocation GetPageBreak(this IReportItem reportItem)
		{
			if (reportItem is IPageRegion region)
				return MapBreakLocation(region.PageBreakAtStart, region.PageBreakAtEnd); 

			if (reportItem is IGroup group)
				return MapBreakLocation(group.PageBreak); 

			return BreakLocation.None;
		}

		private static BreakLocation MapBreakLocation(bool start, bool end)
		{
			// Truth table: (false, false) None, (false, true) End, (true, false) Start, (true,
			// true) StartAndEnd.
			if(!start)
				return end ? BreakLocation.End : BreakLocation.None;

			return end ? BreakLocation.StartAndEnd : BreakLocation.Start;
		}

		private static BreakLocation MapBreakLocation(PageBreakLocation pageBreak)
		{
			switch (pageBreak)
			{
				case PageBreakLocation.None:
					return BreakLocation.None;
				case PageBreakLocation.Start:
					return BreakLocation.Start;
				case PageBreakLocation.End:
					return BreakLocation.End;
				case PageBreakLocation.StartAndEnd:
					return BreakLocation.StartAndEnd;
				case PageBreakLocation.Between:
					return BreakLocation.Between;
				// Enum values not listed above throw instead of mapping to a default.
				default:
					throw new ArgumentOutOfRangeException("Bad location: " + pageBreak);
			}
		}
	}
}
