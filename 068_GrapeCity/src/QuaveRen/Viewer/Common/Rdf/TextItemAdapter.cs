/*
 * Reads text and bounds from typed drawing items so that RdfPage can treat them alike. Each
 * adapter is created empty and bound to its item with Attach before use.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common.Tools;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	internal abstract class TextItemAdapter<T> : ITextItemAdapter where T : CanvasItem
	{
		/// <summary>
		/// Unset until Attach runs; every member that reads it assumes Attach was called.
		/// </summary>
		protected T _canvasItem;

		public abstract string Text { get; }

		public virtual bool IsHyperLink => false;

		public virtual string Link => null;

		/// <summary>
		/// Converts the drawing bounds to the viewer's rectangle type on every read.
		/// </summary>
		public GrapeCity.Viewer.Common.Rect Bounds => BoundsF.ToRect();

		public abstract RectangleF BoundsF { get; }

		public void Attach(T canvasItem)
		{
			// An adapter can be bound again, which replaces the earlier item.
			if (canvasItem == null)
			{
				throw new ArgumentNullException("canvasItem");
			}
			_canvasItem = canvasItem;
		}
	}
	internal sealed class DrawTextTextItemAdapter : TextItemAdapter<DrawText>
	{
		public override RectangleF BoundsF => _canvasItem.Bounds;

		public override string Text => _canvasItem.Text;
	}
	internal sealed class DrawText2TextItemAdapter : TextItemAdapter<DrawText2>
	{
		public override RectangleF BoundsF => _canvasItem.Bounds;

		public override string Text => _canvasItem.Text;
	}
}
