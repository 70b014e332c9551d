/*
 * Helpers for the report designer that recognise fixed-page-layout reports, whose body holds
 * exactly one FixedPage, and that find that page, its designer and the items inside it. Another
 * group works out the "fixed size" of data regions, tables of contents, banded lists and
 * calendars: GetFixedSize and GetFixedSizeBounds pick each kind's fixed width and height and widen
 * the item's bounds to them, and RenderFixedSizeFrame hatches the widened area. Overflow-name
 * getters and setters switch on the same item kinds, and calendars keep their values as custom
 * properties. The remaining helpers clamp sizes and locations during layout, and walk the
 * component tree to find sections, pages and items by name.
 */
namespace GrapeCity.QuaveRen.Design
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Linq;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	using GrapeCity.Enterprise.Data.Expressions;
	using ComponentModel = System.ComponentModel;
	using DesignerHost = System.ComponentModel.Design.IDesignerHost;
	using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

	internal static partial class Utils
	{
		/// <summary>
		/// Returns true when any ancestor of the item is a FixedPage. A component with no parent
		/// has no ancestors to check, so it is judged at report level through the IComponent
		/// overload of IsFplReport. Non-report components give false.
		/// </summary>
		public static bool IsInFpl(ComponentModel.IComponent item)
		{
			var reportComponent = item as PageReportModel.IReportComponent;
			if (reportComponent == null)
			{
				return false;
			}

			var parent = reportComponent.Parent;
			if (parent == null)
			{
				return IsFplReport(reportComponent);
			}

			do
			{
				if (parent is PageReportModel.FixedPage)
				{
					return true;
				}

				parent = parent.Parent;
			}
			while (parent != null);

			return false;
		}

		public static bool IsFplReport(ComponentModel.IComponent item)
			=> item != null && IsFplReport(GetReportDefinition(item));

		public static bool IsFplReport(PageReport pageReport)
			=> pageReport != null && IsFplReport(pageReport.Report);

		/// <summary>
		/// A report counts as fixed-page only when its body holds exactly one item and that item is
		/// a FixedPage. A FixedPage that sits beside other body items gives false.
		/// </summary>
		public static bool IsFplReport(PageReportModel.Report report)
		{
			if (report == null || report.Body == null)
			{
				return false;
			}

			var bodyItems = report.Body.ReportItems;
			return bodyItems != null && bodyItems.Count == 1 && bodyItems[0] is PageReportModel.FixedPage;
		}

		/// <summary>
		/// Applies only to data regions (including data-region custom items) and tables of
		/// contents. GetParentDataRegionEx, called with true on the parent, must return the
		/// FixedPage itself. Any other result, including null, gives false.
		/// </summary>
		internal static bool IsFixedSizeApplicable(PageReportModel.ReportItem reportItem)
		{
			if (reportItem != null && reportItem.Parent != null)
			{
				if (IsDataRegionEx(reportItem) || reportItem is PageReportModel.TableOfContents)
				{
					return GetParentDataRegionEx(reportItem.Parent, true) is PageReportModel.FixedPage;
				}
			}

			return false;
		}

		/// <summary>
		/// Besides the built-in List, Table, Matrix and Tablix, a custom report item counts only
		/// when its Type is listed in DataRegionCris.
		/// </summary>
		public static bool IsDataRegionEx(PageReportModel.ReportItem reportItem) =>
			reportItem is PageReportModel.List ||
			reportItem is PageReportModel.Table ||
			reportItem is PageReportModel.Matrix ||
			reportItem is PageReportModel.Tablix ||
			(reportItem is PageReportModel.CustomReportItem && DataRegionCris.Contains((reportItem as PageReportModel.CustomReportItem).Type));

		/// <summary>
		/// Used by GetTopLevelOverflowItems. Banded lists and calendars qualify here only if
		/// DataRegionCris lists their type, whereas GetOverflowName recognises them by IsBandedList
		/// and IsCalendar.
		/// </summary>
		public static bool IsOverflowItem(PageReportModel.ReportItem reportItem) =>
			reportItem is PageReportModel.OverflowPlaceHolder ||
			IsDataRegionEx(reportItem) ||
			reportItem is PageReportModel.TableOfContents ||
			reportItem is PageReportModel.Subreport;

		/// <summary>
		/// Walks up the WinForms parent chain, starting with the control itself. It returns the
		/// first FixedPageDesigner it meets, or null when the chain ends without one.
		/// </summary>
		public static FixedPageDesigner GetFplDesigner(Control control)
		{
			if (control == null)
			{
				return null;
			}

			var parent = control;
			do
			{
				if (parent is FixedPageDesigner)
				{
					return (FixedPageDesigner)parent;
				}

				parent = parent.Parent;
			}
			while (parent != null);

			return null;
		}

		/// <summary>
		/// Applies the same single-FixedPage body rule as IsFplReport, then asks the host for that
		/// page's designer. It returns null if any step fails or if the designer is not a
		/// FixedPageDesigner.
		/// </summary>
		public static FixedPageDesigner GetFplDesigner(PageReportModel.Report report, ComponentModel.Design.IDesignerHost host)
		{
			if (host == null || report == null || report.Body == null)
			{
				return null;
			}

			var bodyItems = report.Body.ReportItems;
			if (bodyItems == null || bodyItems.Count != 1)
			{
				return null;
			}

			var fixedPage = bodyItems[0] as PageReportModel.FixedPage;
			if (fixedPage == null)
			{
				return null;
			}

			return host.GetDesigner(fixedPage) as FixedPageDesigner;
		}

		/// <summary>
		/// Same body rule as GetFplDesigner, but returns the page model instead of its designer.
		/// </summary>
		public static PageReportModel.FixedPage GetFixedPageDefinition(PageReportModel.Report report)
		{
			if (report == null || report.Body == null)
			{
				return null;
			}

			var bodyItems = report.Body.ReportItems;
			if (bodyItems == null || bodyItems.Count != 1)
			{
				return null;
			}

			return bodyItems[0] as PageReportModel.FixedPage;
		}

		/// <summary>
		/// Follows the chain host, page report, report, single FixedPage, its designer and its
		/// active page glyph, and returns that glyph's Bounds. Any missing link ends the chain with
		/// null.
		/// </summary>
		public static Rectangle? GetMargins(ReportDefinitionDesigner reportDefinitionDesigner)
		{
			var host = reportDefinitionDesigner.DesignerHost;
			if (host == null)
			{
				return null;
			}

			var pageReport = reportDefinitionDesigner.PageReport;
			if (pageReport == null)
			{
				return null;
			}

			var report = pageReport.Report;
			if (report == null)
			{
				return null;
			}

			var bodyItems = report.Body.ReportItems;
			if (bodyItems == null || bodyItems.Count != 1)
			{
				return null;
			}

			var fixedPage = bodyItems[0] as PageReportModel.FixedPage;
			if (fixedPage == null)
			{
				return null;
			}

			var fixedPageDesigner = host.GetDesigner(fixedPage) as FixedPageDesigner;
			if (fixedPageDesigner == null || fixedPageDesigner.ActivePageGlyph == null)
			{
				return null;
			}

			return fixedPageDesigner.ActivePageGlyph.Bounds;
		}

		/// <summary>
		/// Unlike GetMargins, this does not require a fixed-page report. It returns the report's
		/// own designer whenever that designer implements IMarginsDesigner.
		/// </summary>
		public static IMarginsDesigner GetMarginsProvider(ReportDefinitionDesigner reportDefinitionDesigner)
		{
			var host = reportDefinitionDesigner.DesignerHost;
			if (host == null)
			{
				return null;
			}

			var pageReport = reportDefinitionDesigner.PageReport;
			if (pageReport == null)
			{
				return null;
			}

			var report = pageReport.Report;
			if (report == null)
			{
				return null;
			}

			return host.GetDesigner(report) as IMarginsDesigner;
		}

		/// <summary>
		/// Hatches fixedSizeBounds and outlines it with a one-pixel pen. The item's own bounds,
		/// grown by one pixel on each side, are clipped out, so only the extra fixed-size area
		/// shows the hatch. A zero width or height returns early; Rectangle.Empty from
		/// GetFixedSizeBounds takes this path, and a zero-sized Bitmap is never built.
		/// </summary>
		public static void RenderFixedSizeFrame(Graphics graphics, Rectangle bounds, Rectangle fixedSizeBounds, Color color)
		{
			if (fixedSizeBounds.Width == 0 || fixedSizeBounds.Height == 0)
			{
				return;
			}

			// Saving first lets Restore at the end undo the clip change, so later painting on this
			// Graphics uses the original clip.
			var state = graphics.Save();

			var region = graphics.Clip;
			// Growing the excluded area by one pixel keeps the hatch off the item's outline. The
			// exclusion takes effect only once the region is assigned back to Clip.
			bounds.Inflate(1, 1);
			region.Exclude(bounds);
			graphics.Clip = region;

			// The hatch is painted into a bitmap the size of the frame, over a transparent
			// background, and that bitmap is then drawn at the frame's position. This lays the
			// pattern out from the frame's top-left corner.
			using (var fillBitmap = new Bitmap(fixedSizeBounds.Width, fixedSizeBounds.Height))
			using (var fillGraphics = Graphics.FromImage(fillBitmap))
			using (var fillBrush = new HatchBrush(HatchStyle.WideUpwardDiagonal, color, Color.Transparent))
			{
				fillGraphics.FillRectangle(fillBrush, new Rectangle(0, 0, fixedSizeBounds.Width, fixedSizeBounds.Height));
				graphics.DrawImage(fillBitmap, fixedSizeBounds);
			}

			using (var borderPen = new Pen(color))
			{
				graphics.DrawRectangle(borderPen, fixedSizeBounds);
			}

			graphics.Restore(state);
		}

		/// <summary>
		/// The checks run in a set order: TableOfContents, then DataRegion, then banded list, then
		/// calendar. Any other component gets Rectangle.Empty, which RenderFixedSizeFrame skips
		/// because its width is zero.
		/// </summary>
		public static Rectangle GetFixedSizeBounds(ComponentModel.IComponent component, Rectangle bounds, ConversionService conversionService)
		{
			var tableOfContents = component as PageReportModel.TableOfContents;
			if (tableOfContents != null)
			{
				return GetFixedSizeBounds(tableOfContents, bounds, conversionService);
			}

			var dataRegion = component as PageReportModel.DataRegion;
			if (dataRegion != null)
			{
				return GetFixedSizeBounds(dataRegion, bounds, conversionService);
			}

			var customReportItem = component as PageReportModel.CustomReportItem;
			if (IsBandedList(customReportItem))
			{
				return GetFixedSizeBounds(new BandedListComponent(customReportItem), bounds, conversionService);
			}

			if (IsCalendar(customReportItem))
			{
				return GetFixedSizeBounds(customReportItem, bounds, conversionService);
			}

			return Rectangle.Empty;
		}

		/// <summary>
		/// Only the height can grow for a table of contents, and the width is kept. For example, a
		/// bounds height of 40 with a FixedHeight converting to 120 gives 120; a FixedHeight
		/// converting to 30 leaves 40.
		/// </summary>
		private static Rectangle GetFixedSizeBounds(PageReportModel.TableOfContents tableOfContents, Rectangle bounds, ConversionService conversionService)
		{
			var result = bounds;
			result.Height = Math.Max(result.Height, conversionService.ToDisplayHeight(tableOfContents.FixedHeight));
			return result;
		}

		private static Rectangle GetFixedSizeBounds(PageReportModel.DataRegion dataRegion, Rectangle bounds, ConversionService conversionService)
		{
			return GetFixedSizeBounds(new DesignSize(dataRegion.FixedWidth, dataRegion.FixedHeight), bounds, conversionService);
		}

		private static Rectangle GetFixedSizeBounds(BandedListComponent bandedListComponent, Rectangle bounds, ConversionService conversionService)
		{
			return GetFixedSizeBounds(new DesignSize(bandedListComponent.FixedWidth, bandedListComponent.FixedHeight), bounds, conversionService);
		}

		/// <summary>
		/// A calendar keeps its fixed width and height as custom properties. A missing property
		/// falls back to the "=0" expression, and the expression's string form is parsed into a
		/// Length. Only the public dispatcher calls this, and only after IsCalendar, so the throw
		/// guards other callers.
		/// </summary>
		private static Rectangle GetFixedSizeBounds(PageReportModel.CustomReportItem customReportItem, Rectangle bounds, ConversionService conversionService)
		{
			if (!IsCalendar(customReportItem))
			{
				throw new ArgumentException("Not supported custom report item type: " + customReportItem.Type);
			}

			var fixedWidth = GetCustomProperty(
				customReportItem, "calendar:FixedWidth", "=0");
			var fixedHeight = GetCustomProperty(
				customReportItem, "calendar:FixedHeight", "=0");
			return GetFixedSizeBounds(
				new DesignSize(new PageReportModel.Length(fixedWidth.ToString()), new PageReportModel.Length(fixedHeight.ToString())),
				bounds, conversionService);
		}

		/// <summary>
		/// A fixed size can enlarge the bounds but never shrink them, and the location stays
		/// unchanged. For example, bounds of 100×50 with a fixed size converting to 80×200 give
		/// 100×200.
		/// </summary>
		public static Rectangle GetFixedSizeBounds(DesignSize fixedSize, Rectangle bounds, ConversionService conversionService)
		{
			var result = bounds;
			result.Width = Math.Max(result.Width, conversionService.ToDisplayWidth(fixedSize.Width));
			result.Height = Math.Max(result.Height, conversionService.ToDisplayHeight(fixedSize.Height));
			return result;
		}

		/// <summary>
		/// Recomputes the area the old fixed-size frame covered so it can be repainted after a
		/// change.
		/// </summary>
		public static void InvalidateOldFixedSizeBounds(PageReportModel.ReportItem reportItem, DesignSize oldFixedSize, Glyph glyph, BehaviorService behaviorService, ConversionService conversionService)
		{
			if (reportItem == null)
			{
				return;
			}

			var result = GetFixedSizeBounds(oldFixedSize, glyph.ControlBounds, conversionService);
			// Inflate(2, 2) moves the origin 2 pixels left and up and adds 4 to each dimension.
			// The two additions below grow only the right and bottom edges, to cover the frame
			// glyph and the selection outline drawn past the bounds.
			result.Inflate(2, 2);
			result.Size += FixedSizeGlyph.FixedSizeFrameSize;
			result.Size += ControlBodyGlyph.SelectionFrameSize;
			behaviorService.Invalidate(result);
		}

		/// <summary>
		/// A FixedPageDesigner limits dragging to its margin bounds. Any other designer gets a
		/// rectangle from the origin that is effectively unbounded.
		/// </summary>
		internal static Rectangle GetDragBounds(ReportComponentDesigner designer)
		{
			var fixedPageDesigner = designer as FixedPageDesigner;
			if (fixedPageDesigner != null)
			{
				return fixedPageDesigner.GetMarginBounds(fixedPageDesigner.Bounds);
			}

			return new Rectangle(0, 0, int.MaxValue, int.MaxValue);
		}

		/// <summary>
		/// Every designer except a FixedPageDesigner returns true.
		/// </summary>
		internal static bool ShouldAccommodateChildren(ReportComponentDesigner designer)
		{
			return !(designer is FixedPageDesigner);
		}

		/// <summary>
		/// After clamping, the designer resizes its parents to the clamped size. This is skipped
		/// while an undo is replaying, so that parent sizes restored by the undo are not changed
		/// again, and when IsParentGrid is set.
		/// </summary>
		internal static DesignSize RestrictAtMaxSize(ReportComponentDesigner reportComponentDesigner, DesignSize value, DesignSize maxSize)
		{
			value = RestrictAtMaxSize(value, maxSize);
			if (!reportComponentDesigner.UndoService.UndoInProgress && !reportComponentDesigner.IsParentGrid)
			{
				reportComponentDesigner.ResizeParents(value);
			}

			return value;
		}

		/// <summary>
		/// An Empty maxSize means no limit. Each dimension is clamped on its own, and only when it
		/// exceeds the limit beyond ApproxGreater's tolerance and the limit is non-negative. For
		/// example, a value of 5in×3in with a maximum of 4in×-1in gives 4in×3in.
		/// </summary>
		internal static DesignSize RestrictAtMaxSize(DesignSize value, DesignSize maxSize)
		{
			if (maxSize != DesignSize.Empty)
			{
				var maxWidth = maxSize.Width;
				var maxHeight = maxSize.Height;

				if (ApproxGreater(value.Width, maxWidth) || ApproxGreater(value.Height, maxHeight))
				{
					value = new DesignSize(
						ApproxGreater(value.Width, maxWidth) && maxWidth >= PageReportModel.Length.Zero ? maxWidth : value.Width,
						ApproxGreater(value.Height, maxHeight) && maxHeight >= PageReportModel.Length.Zero ? maxHeight : value.Height);
				}
			}

			return value;
		}

		/// <summary>
		/// Has no Empty check, so the minimum always applies. Each dimension is raised to its
		/// minimum on its own when ApproxLess holds.
		/// </summary>
		internal static DesignSize RestrictAtMinSize(DesignSize value, DesignSize minSize)
		{
			if (ApproxLess(value.Width, minSize.Width) || ApproxLess(value.Height, minSize.Height))
			{
				value = new DesignSize(
					ApproxLess(value.Width, minSize.Width) ? minSize.Width : value.Width,
					ApproxLess(value.Height, minSize.Height) ? minSize.Height : value.Height);
			}

			return value;
		}

		/// <summary>
		/// Mirrors the max-size rule, but it compares exactly with &gt; and tests non-negativity in
		/// twips.
		/// </summary>
		internal static DesignPoint RestrictAtMaxLocation(DesignPoint value, DesignPoint maxLoc)
		{
			if (maxLoc != DesignPoint.Empty)
			{
				var maxLeft = maxLoc.Left;
				var maxTop = maxLoc.Top;
				if (value.Left > maxLeft || value.Top > maxTop)
				{
					var newLeft = value.Left > maxLeft && maxLeft.ToTwips() >= 0 ? maxLeft : value.Left;
					var newTop = value.Top > maxTop && maxTop.ToTwips() >= 0 ? maxTop : value.Top;
					value = new DesignPoint(newLeft, newTop);
				}
			}

			return value;
		}

		/// <summary>
		/// Mirrors RestrictAtMinSize for locations: approximate comparison, no Empty check, and
		/// each axis is raised on its own.
		/// </summary>
		internal static DesignPoint RestrictAtMinLocation(DesignPoint value, DesignPoint minLoc)
		{
			if (ApproxLess(value.Top, minLoc.Top) || ApproxLess(value.Left, minLoc.Left))
			{
				value = new DesignPoint(
					ApproxLess(value.Left, minLoc.Left) ? minLoc.Left : value.Left,
					ApproxLess(value.Top, minLoc.Top) ? minLoc.Top : value.Top);
			}

			return value;
		}

		/// <summary>
		/// Returns defaultSize grown, per dimension, by the amount the item's fixed size exceeds
		/// its actual size. An undefined or approximately zero fixed value keeps the default. For
		/// example, a default width of 3in, a fixed width of 5in and an item width of 2in give 3 +
		/// 5 - 2 = 6in.
		/// </summary>
		public static DesignSize GetFixedSize(ComponentModel.IComponent component, DesignSize defaultSize)
		{
			var reportItem = component as PageReportModel.ReportItem;
			if (reportItem == null)
			{
				return defaultSize;
			}

			var fixedWidth = PageReportModel.Length.Empty;
			var fixedHeight = PageReportModel.Length.Empty;

			var dataRegion = reportItem as PageReportModel.DataRegion;
			if (dataRegion != null)
			{
				fixedWidth = dataRegion.FixedWidth;
				fixedHeight = dataRegion.FixedHeight;
			}

			// A table of contents uses its own Width as the fixed width, so its width offset works
			// out to zero and only the height can change.
			var tableOfContents = reportItem as PageReportModel.TableOfContents;
			if (tableOfContents != null)
			{
				fixedWidth = tableOfContents.Width;
				fixedHeight = tableOfContents.FixedHeight;
			}

			var customReportItem = reportItem as PageReportModel.CustomReportItem;
			if (IsBandedList(customReportItem))
			{
				var bandedListComponent = new BandedListComponent(customReportItem);
				fixedWidth = bandedListComponent.FixedWidth;
				fixedHeight = bandedListComponent.FixedHeight;
			}

			if (IsCalendar(customReportItem))
			{
				fixedWidth = new PageReportModel.Length((string)GetCustomProperty(customReportItem, "calendar:FixedWidth", "=0"));
				fixedHeight = new PageReportModel.Length((string)GetCustomProperty(customReportItem, "calendar:FixedHeight", "=0"));
			}

			return new DesignSize(
				fixedWidth.IsUndefined || ApproxEquals(fixedWidth, PageReportModel.Length.Zero) ? defaultSize.Width : defaultSize.Width + fixedWidth - reportItem.Width,
				fixedHeight.IsUndefined || ApproxEquals(fixedHeight, PageReportModel.Length.Zero) ? defaultSize.Height : defaultSize.Height + fixedHeight - reportItem.Height);
		}

		/// <summary>
		/// Switches on the item kind. Kinds without an overflow name, and a null item, return an
		/// empty string. A calendar with no such property returns null instead.
		/// </summary>
		public static string GetOverflowName(PageReportModel.ReportItem item)
		{
			if (item == null)
			{
				return string.Empty;
			}

			var dataRegion = item as PageReportModel.DataRegion;
			if (dataRegion != null)
			{
				return dataRegion.OverflowName;
			}

			var subreport = item as PageReportModel.Subreport;
			if (subreport != null)
			{
				return subreport.OverflowName;
			}

			var tableOfContents = item as PageReportModel.TableOfContents;
			if (tableOfContents != null)
			{
				return tableOfContents.OverflowName;
			}

			var customReportItem = item as PageReportModel.CustomReportItem;
			if (IsBandedList(customReportItem))
			{
				var bandedListComponent = new BandedListComponent(customReportItem);
				return bandedListComponent.OverflowName;
			}

			if (IsCalendar(customReportItem))
			{
				return (string)GetCustomProperty(customReportItem, "calendar:OverflowName", null);
			}

			var overflowPlaceHolder = item as PageReportModel.OverflowPlaceHolder;
			if (overflowPlaceHolder == null)
			{
				return string.Empty;
			}

			return overflowPlaceHolder.OverflowName;
		}

		/// <summary>
		/// Setting on other item kinds is ignored.
		/// </summary>
		public static void SetOverflowName(PageReportModel.ReportItem item, string name)
		{
			if (item == null)
			{
				return;
			}

			var dataRegion = item as PageReportModel.DataRegion;
			if (dataRegion != null)
			{
				dataRegion.OverflowName = name;
				return;
			}

			var subreport = item as PageReportModel.Subreport;
			if (subreport != null)
			{
				subreport.OverflowName = name;
				return;
			}

			var tableOfContents = item as PageReportModel.TableOfContents;
			if (tableOfContents != null)
			{
				tableOfContents.OverflowName = name;
				return;
			}

			var customReportItem = item as PageReportModel.CustomReportItem;
			if (IsBandedList(customReportItem))
			{
				// Setting OverflowName changes only this freshly built wrapper. The following call
				// is what carries the name to customReportItem.
				var bandedListComponent = new BandedListComponent(customReportItem) { OverflowName = name };
				bandedListComponent.UpdateCustomReportItemAndNotify(true);
				return;
			}

			if (IsCalendar(customReportItem))
			{
				// With null as the default, a null name removes the property rather than storing
				// it.
				SetCustomProperty(customReportItem, "calendar:OverflowName", name, null);
				return;
			}

			var overflowPlaceHolder = item as PageReportModel.OverflowPlaceHolder;
			if (overflowPlaceHolder != null)
			{
				overflowPlaceHolder.OverflowName = name;
			}
		}

		/// <summary>
		/// Returns the stored expression when a property with that name exists, and otherwise
		/// defaultValue. It relies on the indexer yielding null for an absent name.
		/// </summary>
		private static ExpressionInfo GetCustomProperty(PageReportModel.CustomReportItem cri, string propertyName, ExpressionInfo defaultValue)
		{
			var prop = cri.CustomProperties[propertyName];
			if (prop != null)
			{
				return prop.Value;
			}

			return defaultValue;
		}

		/// <summary>
		/// A value equal to the default removes the property, so nothing redundant is stored. Any
		/// other value updates the existing property or adds a new one.
		/// </summary>
		private static void SetCustomProperty(PageReportModel.CustomReportItem cri, string name, ExpressionInfo value, ExpressionInfo defaultValue)
		{
			var col = cri.CustomProperties;
			var prop = col[name];

			if (defaultValue == value)
			{
				if (prop != null)
				{
					col.Remove(prop);
				}
			}
			else
			{
				if (prop == null)
				{
					col.Add(new PageReportModel.CustomPropertyDefinition(name, value));
				}
				else
				{
					prop.Value = value;
				}
			}
		}

		/// <summary>
		/// Collects overflow items depth-first, in collection order, and does not descend into an
		/// overflow item. A table inside a rectangle is found, but items inside that table are not.
		/// A null container returns null rather than an empty list.
		/// </summary>
		public static ICollection<PageReportModel.ReportItem> GetTopLevelOverflowItems(PageReportModel.IRdlContainer container)
		{
			if (container == null)
			{
				return null;
			}

			var overflowItems = new List<PageReportModel.ReportItem>();
			foreach (PageReportModel.ReportItem item in container.ReportItems)
			{
				if (IsOverflowItem(item))
				{
					overflowItems.Add(item);
				}
				else
				{
					// Non-container items become null through the cast, and the null result is
					// skipped.
					var child = GetTopLevelOverflowItems(item as PageReportModel.IRdlContainer);
					if (child != null)
					{
						overflowItems.AddRange(child);
					}
				}
			}

			return overflowItems;
		}

		/// <summary>
		/// Matches names case-insensitively with the invariant culture and searches pre-order, so
		/// the first match wins. Every element must be an IReportComponent, because foreach casts
		/// each one. A null or empty name returns null at once.
		/// </summary>
		public static PageReportModel.ReportItem FindReportItemRecursively(IEnumerable components, string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			foreach (PageReportModel.IReportComponent item in components)
			{
				var reportItem = item as PageReportModel.ReportItem;
				if (reportItem != null && string.Compare(reportItem.Name, name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					return reportItem;
				}

				if (item is PageReportModel.IReportComponentContainer)
				{
					reportItem = FindReportItemRecursively(((PageReportModel.IReportComponentContainer)item).Components, name);
					if (reportItem != null)
					{
						return reportItem;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Searches the pages in order and returns the first match across all of them.
		/// </summary>
		public static PageReportModel.ReportItem FindReportItemInFixedPage(PageReportModel.FixedPage fixedPage, string name)
		{
			if (fixedPage == null)
			{
				return null;
			}

			foreach (PageReportModel.Page page in fixedPage.Pages)
			{
				var reportItem = FindReportItemRecursively(page.ReportItems, name);
				if (reportItem != null)
				{
					return reportItem;
				}
			}

			return null;
		}

		/// <summary>
		/// Climbs until the parent is a Report and returns the ancestor just below it, which is the
		/// body, header or footer. If no Report is met, the topmost ancestor is returned. A
		/// component with no parent returns itself.
		/// </summary>
		internal static PageReportModel.ReportComponent GetSection(ComponentModel.IComponent component)
		{
			var reportComponent = component as PageReportModel.ReportComponent;
			if (reportComponent == null)
			{
				return null;
			}

			var parent = reportComponent.Parent;
			var result = reportComponent;
			while (parent != null && !(parent is PageReportModel.Report))
			{
				result = parent as PageReportModel.ReportComponent;
				parent = parent.Parent;
			}

			return result;
		}

		/// <summary>
		/// Uses the same climb as GetSection but stops below the FixedPage, so the result is the
		/// page that holds the component.
		/// </summary>
		internal static PageReportModel.ReportComponent GetPage(ComponentModel.IComponent component)
		{
			var reportComponent = component as PageReportModel.ReportComponent;
			if (reportComponent == null)
			{
				return null;
			}

			var parent = reportComponent.Parent;
			var result = reportComponent;
			while (parent != null && !(parent is PageReportModel.FixedPage))
			{
				result = parent as PageReportModel.ReportComponent;
				parent = parent.Parent;
			}

			return result;
		}

		/// <summary>
		/// Names only the three sections that sit directly under a Report. Anything else, including
		/// a null component, gives an empty string.
		/// </summary>
		internal static string GetSectionName(PageReportModel.ReportComponent component)
		{
			if (component == null)
			{
				return string.Empty;
			}

			var report = component.Parent as PageReportModel.Report;
			if (report == null)
			{
				return string.Empty;
			}

			if (report.Body == component)
			{
				return nameof(report.Body);
			}

			if (report.PageHeader == component)
			{
				return "Header";
			}

			if (report.PageFooter == component)
			{
				return "Footer";
			}

			return string.Empty;
		}
	}
}
