/*
 * Turns a text item adapter into a search-result item with its index, bounds and text captured at
 * construction.
 */
using System;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	internal sealed class SearchableItem : TextItem
	{
		private readonly string _text;

		public override string Text => _text;

		public SearchableItem(int itemIndex, ITextItemAdapter textItemAdapter)
			: base(itemIndex, GetBounds(textItemAdapter))
		{
			_text = textItemAdapter.Text;
		}

		private static Rect GetBounds(ITextItemAdapter textItemAdapter)
		{
			// Runs inside the base constructor call, so a null adapter is rejected before the text
			// is read.
			if (textItemAdapter == null)
			{
				throw new ArgumentNullException("textItemAdapter");
			}
			return textItemAdapter.Bounds;
		}
	}
}
