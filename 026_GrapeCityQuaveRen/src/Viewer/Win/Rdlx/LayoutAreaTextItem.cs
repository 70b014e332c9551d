/*
 * Exposes a layout area's text as a viewer text item whose bounds are converted from twips to
 * inches and whose text is produced on first read by rendering the area's owning content into a
 * string.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	using System;
	using System.IO;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering;
	using GrapeCity.QuaveRen.Viewer.Win.Tools;
	using GrapeCity.Viewer.Common;
	using static GrapeCity.Viewer.Common.Model.DocumentModel;

	internal sealed class LayoutAreaTextItem : TextItem
	{
		private string _text;
		private readonly Func<string> _getItemText;

		public LayoutAreaTextItem(int itemIndex, ILayoutArea area, ITextRenderer renderer) : base(itemIndex,
			new Rect(area.Left, area.Top, area.Width, area.Height).Scale(1 / 1440d))
		{
			if (area == null)
			{
				throw new ArgumentNullException(nameof(area));
			}

			if (renderer == null)
			{
				throw new ArgumentNullException(nameof(renderer));
			}

			_getItemText = () => GetItemText(renderer, area);
		}

		private static string GetItemText(ITextRenderer renderer, ILayoutArea area)
		{
			var st = new StringWriter();
			renderer.Render(st, area.ContentRange.Owner);
			return st.ToString();
		}

		/// <summary>
		/// The rendered text is cached after the first read, so the renderer runs once per item.
		/// </summary>
		public override string Text => _text ?? (_text = _getItemText());
	}
}
