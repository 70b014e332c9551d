/*
 * Turns one laid-out report page into a cached, flat list of viewer page items and reports its
 * paper size. Header, body and footer area trees are walked in that order and reduced to their
 * leaf areas. Each visible leaf with content becomes a text or image item, numbered continuously
 * across the three sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class RdlxPage : IPage
	{
		public const double TwipsPerInch = 1440;

		private readonly ILayoutPage _page;
		private IRenderersFactory _renderersFactory;

		private IList<IPageItem> _pageItems;

		public RdlxPage(ILayoutPage page, IRenderersFactory renderersFactory = null)
		{
			if (page == null)
				throw new ArgumentNullException("page");

			_page = page;
			_renderersFactory = renderersFactory;
		}

		public Margin Margins { get; set; }

		/// <summary>
		/// Depth-first walk that yields only leaf areas; an area whose child list is null or empty
		/// counts as a leaf. When reversed is set, every level is visited last to first.
		/// </summary>
		private static IEnumerable<ILayoutArea> Recursive(IEnumerable<ILayoutArea> children, bool reversed)
		{
			var sequence = reversed ? children.Reverse() : children;
			foreach (var child in sequence)
			{
				if (child.Children != null && child.Children.Any())
				{
					foreach (var area in Recursive(child.Children, reversed))
						yield return area;
				}
				else
				{
					yield return child;
				}
			}
		}

		public IList<IPageItem> GetItems()
		{
			if (_pageItems == null)
			{
				var itemList = new List<IPageItem>();
				if (_page.Header != null && _page.Header.Children != null)
				{
					IReadOnlyList<ILayoutArea> items = _page.Header.Children;
					// Passing the current count continues the numbering across sections: if the
					// header yields items 0 and 1, the body starts at 2.
					itemList.AddRange(GetPageItems(itemList.Count, items));
				}

				if (_page.BodyArea != null && _page.BodyArea.Children != null)
				{
					IReadOnlyList<ILayoutArea> items = _page.BodyArea.Children;
					itemList.AddRange(GetPageItems(itemList.Count, items));
				}

				if (_page.Footer != null && _page.Footer.Children != null)
				{
					IReadOnlyList<ILayoutArea> items = _page.Footer.Children;
					itemList.AddRange(GetPageItems(itemList.Count, items));
				}
				_pageItems = itemList;
			}

			return _pageItems;
		}

		public IEnumerable<IPageItem> GetPageItems(int itemIndex, IEnumerable<ILayoutArea> children)
		{
			foreach (var area in Recursive(children, false))
			{
				// Areas without content are dropped. An area with no report item is kept;
				// otherwise its report item must be unhidden and visible on screen.
				if (area.ContentRange != null && (area.ReportItem == null || !area.ReportItem.Hidden && 
					area.ReportItem.TargetDevice.IsVisible(TargetDeviceKind.Screen)))
				{
					var report = area.ContentRange.Owner;
					IPageItem item = null;
					// The shared factory is tried when the injected one is absent or returns no
					// text renderer. Areas with neither a text renderer nor an acceptable image
					// report produce no item and use no index.
					var textRenderer = _renderersFactory?.GetRenderer<ITextRenderer>(report) ?? RenderersFactory.Instance.GetRenderer<ITextRenderer>(report);
					if (textRenderer != null)
						item = new LayoutAreaTextItem(itemIndex, area, textRenderer);
					else if (LayoutAreaImageItem.Acceptable(report))
						item = new LayoutAreaImageItem(itemIndex, area, report);
					if (item != null)
					{
						yield return item;
						itemIndex++;
					}
				}
			}
		}

		public IPageItem GetItem(int itemIndex)
		{
			return GetItems()[itemIndex];
		}

		public PaperInfo PaperInfo
		{
			get
			{
				// A 12240 by 15840 twip page becomes 8.5 by 11 inches before margins are added;
				// landscape is reported only when the body is a section whose report is landscape.
				var size = new Size(_page.Width, _page.Height) * (1.0 / TwipsPerInch);
				var body = _page.BodyArea as ILayoutSection;
				var pageReport = body == null ? null : body.Report;
				var landscape = pageReport != null && pageReport.PaperOrientation == PaperOrientation.Landscape;
				return new PaperInfo(size + new Size(Margins.Horizontal, Margins.Vertical), landscape);
			}
		}
	}
}
