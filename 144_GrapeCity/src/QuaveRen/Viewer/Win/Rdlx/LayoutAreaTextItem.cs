/*
 * Exposes a layout area's text as a viewer text item. Bounds are the area rectangle scaled from
 * twips to inches, e.g. 2880 twips gives 2 inches. The text renderer runs only when Text is first
 * read.
 */
using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class LayoutAreaTextItem: TextItem
	{
		private string _text;
		private readonly Func<string> _getItemText;

		public LayoutAreaTextItem(int itemIndex, ILayoutArea area, ITextRenderer renderer)
			: base(itemIndex, new Rect(area.Left, area.Top, area.Width, area.Height).Scale(1.0 / 1440))
		{
			if (area == null)
				throw new ArgumentNullException(nameof(area));
			if (renderer == null)
				throw new ArgumentNullException(nameof(renderer));

			_getItemText = () => GetItemText(renderer, area);
		}

		private static string GetItemText(ITextRenderer renderer, ILayoutArea area)
		{
			var sw = new StringWriter();
			renderer.Render(sw, area.ContentRange.Owner);
			return sw.ToString();
		}

		public override string Text
		{
			// StringWriter output is never null, so later reads reuse the first rendered text.
			get { return _text ?? (_text = _getItemText()); }
		}
	}
}
