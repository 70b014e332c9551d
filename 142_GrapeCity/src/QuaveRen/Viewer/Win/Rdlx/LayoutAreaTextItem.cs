/*
 * Supplies a layout area's text on demand and caches it after the first read.
 */
using System.IO;

using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;


namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class LayoutAreaTextItem : TextItem
	{
		private string _text;
		private readonly System.Func<string> _getItemText;

		/// <summary>
		/// Renders the owner of the area's content range through the text renderer into an
		/// in-memory string.
		/// </summary>
		private static string GetItemText(ITextRenderer renderer, ILayoutArea area)
		{
			StringWriter output = new StringWriter();
			renderer.Render(output, area.ContentRange.Owner, null);
			return output.ToString();
		}

		public override string Text
		{
			get
			{
				// The delegate runs only while the cached value is null, so a null result is
				// fetched again on the next read.
				return this._text = this._text ?? _getItemText();
			}
		}
	}
}
