using System;
using System.IO;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	/// <summary>
	/// Just like plain TextItem, but doesn't use unreasonable amount of memory, generates text when searching for it
	/// </summary>
	internal sealed class LayoutAreaTextItem : TextItem
	{
		/// <summary>
		/// Null until Text is first read, then cached, so the renderer runs at most once per
		/// instance.
		/// </summary>
		private string _text;

		public override string Text
		{
			get
			{
				if (_text == null)
				{
					// Runs the text renderer on demand, so page text is built only when a search
					// reads it.
					_text = _getItemText();
				}

				return _text;
			}
		}

		private static string GetItemText(ITextRenderer renderer, ILayoutArea area)
		{
			// Like GrapeCity.QuaveRen.Viewer.RV.Text.RVText.GetItemText
			var writer = new StringWriter();
			// No bookmark service is passed; only the plain text written to the StringWriter is
			// kept.
			renderer.Render(writer, area.ContentRange.Owner, (IBookmarkService)null);
			return writer.ToString();
		}

		private readonly Func<string> _getItemText;
	}
}
