/*
 * Text item that fetches its text through a callback on first read and caches it; a null result is
 * not cached, so it is fetched again.
 */
using System;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using Rect = GrapeCity.Viewer.Common.Rect;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal sealed class LayoutAreaTextItem : TextItem
	{
		private string _text;
		private readonly Func<string> _getItemText;
		public LayoutAreaTextItem(int itemIndex, Rect area, Func<string> getText) : base(itemIndex, area)
		{
			_getItemText = getText;
		}

		public override string Text => _text ?? (_text = _getItemText.Invoke());
	}
}
