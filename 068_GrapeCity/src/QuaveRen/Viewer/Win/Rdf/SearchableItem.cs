/*
 * Wraps a text adapter as a viewer TextItem, copying its text once at construction and passing its
 * bounds to the base.
 */
using System;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model.DocumentModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class SearchableItem : TextItem
	{
		private readonly string _text;

		public SearchableItem(int itemIndex, ITextItemAdapter textItemAdapter)
			: base(itemIndex, SearchableItem.GetBounds(textItemAdapter))
		{
			_text = textItemAdapter.Text;
		}

		/// <summary>
		/// Static, so the null check runs inside the base constructor call, before Text is read.
		/// </summary>
		private static Rect GetBounds(ITextItemAdapter textItemAdapter)
		{
			if (textItemAdapter == null)
			{
				throw new ArgumentNullException("textItemAdapter");
			}
			return textItemAdapter.Bounds;
		}

		public override string Text => _text;
	}
}
