/*
 * A page handed to the viewer, holding a fixed size in twips, its interactivity and its data
 * items. Drawing is delegated to a callback supplied by its creator.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal class Page : IGraphicsPage
	{
		private readonly Action<Graphics, TargetDeviceKind> _draw;

		public IPageInteractivity Interactivity { get; }

		public Page(Action<Graphics, TargetDeviceKind> draw, SizeF size, IPageInteractivity interactivity, IReadOnlyList<IPageDataItem> items)
		{
			_draw = draw;
			Size = size;
			Interactivity = interactivity;
			_items = items;
		}

		public SizeF Size { get; }

		private readonly IReadOnlyList<IPageDataItem> _items;

		public IReadOnlyList<IPageDataItem> Items => _items;

		public void Render(Graphics graphics, TargetDeviceKind deviceKind)
		{
			// The callback may throw when the page failed to render.
			_draw(graphics, deviceKind);
		}
	}
}
