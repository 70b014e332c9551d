/*
 * Base for adapters that expose a canvas item's text, bounds and link through ITextItemAdapter.
 * Subclasses supply the text and float bounds, and Bounds converts those bounds. Attach must be
 * called before any property is read.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal abstract class TextItemAdapter<T> : ITextItemAdapter where T : CanvasItem
	{
		protected T _canvasItem;

		public abstract string Text { get; }

		public abstract RectangleF BoundsF { get; }

		/// <summary>
		/// Only link adapters override these two members.
		/// </summary>
		public virtual bool IsHyperLink => false;

		public virtual string Link => null;

		public Rect Bounds => Extensions.ToRect(BoundsF);

		public void Attach(T canvasItem)
		{
			if (canvasItem == null)
			{
				throw new ArgumentNullException("canvasItem");
			}
			_canvasItem = canvasItem;
		}
	}
}
