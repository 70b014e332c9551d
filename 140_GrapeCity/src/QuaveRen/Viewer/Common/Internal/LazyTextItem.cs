/*
 * Defers producing an item's text until Text is first read, then keeps it; the getter runs again
 * only while it keeps returning null.
 */
using System;
using DocModel = GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal sealed class LazyTextItem : DocModel.TextItem
	{
		private string _text;
		private readonly Func<string> _getItemText;

		public LazyTextItem(int itemIndex, GrapeCity.Viewer.Common.Rect area, Func<string> getText)
			: base(itemIndex, area)
		{
			_getItemText = getText;
		}

		public override string Text
		{
			get
			{
				return _text ?? (_text = _getItemText());
			}
		}
	}
}
